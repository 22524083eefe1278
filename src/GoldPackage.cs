/*
 * Moves a gift package across the battle UI and bounces it off the screen edges until it has hit
 * them a set number of times. Init stores the hit budget and gift ID and stops any motion. Fight
 * then places the package, picks a direction and starts the per-frame movement in Update.
 * OnTriggerEnter2D mirrors the direction on each edge contact and destroys the object when the
 * budget is spent.
 */
using UnityEngine;

public class GoldPackage : ScenePropItem
{

    private float m_moveSpeed = 2f;
    private int m_hitCount;
    public int m_giftPackageId;
    private Vector2 m_moveDir;
    private bool isFight = false;

    void Update()
    {
        if (isFight)
        {
            (transform as RectTransform).anchoredPosition += m_moveDir * m_moveSpeed * Time.timeScale;

        }
    }

    public void Init(int hitCount,int giftPackgeId)
    {
        m_hitCount = hitCount;
        m_giftPackageId = giftPackgeId;
        isFight = false;
    }

    public void Fight()
    {

        // The integer overload gives x in -560..559, and a zero is rerolled so that the quadrant
        // tests below always see a nonzero x.
        float x = Random.Range(-560,560);

        while(x == 0)
        {
            x = Random.Range(-560, 560);
        }

        float y = Singleton<PanelManager>.instance.RefHeight / 2 - 80;
        // Nine of the twenty values in -10..9 are positive, so y is negated nine times in twenty.
        if(Random.Range(-10,10) > 0)
        {
            y = -y;
        }
        transform.localPosition = Vector3.zero;

        (transform as RectTransform).anchoredPosition = new Vector2(x, y);
        int moveX = 0;
        int moveY = 0;

        // These checks are not exclusive, but once one block sets both values to nonzero the later
        // loops are skipped, so the first matching quadrant decides the direction.
        if(x <=0   && y <= 0)
        {
            while (moveX == 0 || moveY == 0)
            {
                moveX = Random.Range(10,5);
                moveY = Random.Range(3,8);
            }
        }

        if (x <= 0 && y >= 0)
        {
            while (moveX == 0 || moveY == 0)
            {
                moveX = Random.Range(10, 5);
                moveY = Random.Range(-3, -8);
            }
        }
        if (x >= 0 && y >= 0)
        {
            while (moveX == 0 || moveY == 0)
            {
                moveX = Random.Range(-10, -5);
                moveY = Random.Range(3, 8);
            }
        }

        if (x >= 0 && y <= 0)
        {
            while (moveX == 0 || moveY == 0)
            {
                moveX = Random.Range(-10, -5);
                moveY = Random.Range(-3, -8);
            }
        }

        m_moveDir = new Vector3(moveX, moveY).normalized;

        if(m_moveDir.x == 0f && m_moveDir.y == 0)
        {
            m_moveDir = new Vector3(-3, -3).normalized;
        }

        isFight = true;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        string tag = coll.gameObject.tag;

        if(tag == SceneManager.EDGE)
        {
            switch(coll.name)
            {
                case "up":
                case "bottom":
                    m_moveDir = new Vector3(m_moveDir.x, -m_moveDir.y, 0);
                    break;
                case "left":
                case "right":
                    m_moveDir = new Vector3(-m_moveDir.x, m_moveDir.y, 0);
                    break;
            }

            // Every contact with an edge-tagged collider spends one hit, whatever its name. The
            // object is destroyed only when the count lands exactly on 0.
            m_hitCount--;
            if(m_hitCount == 0)
            {
                GameObject.Destroy(gameObject);
            }

        }
    }
}

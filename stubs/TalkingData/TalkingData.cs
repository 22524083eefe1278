// Stands in for the TalkingData game analytics SDK (TDGAAccount, TDGAItem, TDGAMission, TDGAVirtualCurrency): logs each call, sends nothing.
using System;

public class TDGAAccount
{
	string m_accountId;

	public static TDGAAccount SetAccount(string accountId)
	{
		Console.WriteLine("TalkingData: SetAccount " + accountId);
		return new TDGAAccount { m_accountId = accountId };
	}

	public void SetAccountName(string accountName)
	{
		Console.WriteLine("TalkingData: SetAccountName " + m_accountId + " " + accountName);
	}
}

public static class TDGAItem
{
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
	{
		Console.WriteLine("TalkingData: OnPurchase " + item + " x" + itemNumber + " for " + priceInVirtualCurrency);
	}
}

public static class TDGAMission
{
	public static void OnBegin(string missionId)
	{
		Console.WriteLine("TalkingData: Mission OnBegin " + missionId);
	}

	public static void OnCompleted(string missionId)
	{
		Console.WriteLine("TalkingData: Mission OnCompleted " + missionId);
	}

	public static void OnFailed(string missionId, string cause)
	{
		Console.WriteLine("TalkingData: Mission OnFailed " + missionId + " " + cause);
	}
}

public static class TDGAVirtualCurrency
{
	public static void OnReward(double currencyAmount, string reason)
	{
		Console.WriteLine("TalkingData: OnReward " + currencyAmount + " " + reason);
	}
}

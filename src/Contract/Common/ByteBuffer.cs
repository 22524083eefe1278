namespace Contract.Common
{
    /// <summary>
    /// The body of one received message (protobuf bytes), handed to the listeners of its key and
    /// read with NetworkManager.Deserialize.
    /// </summary>
    public class ByteBuffer
    {
        public readonly byte[] Bytes;

        public ByteBuffer(byte[] bytes)
        {
            Bytes = bytes;
        }
    }
}

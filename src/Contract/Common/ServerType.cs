// Handlers name ServerType and ByteBuffer both bare and as Contract.Common.*: one global using serves both.
global using Contract.Common;

namespace Contract.Common
{
    /// <summary>
    /// The server a message came from; the client talks to one logic server.
    /// </summary>
    public enum ServerType
    {
        Logic,
    }
}

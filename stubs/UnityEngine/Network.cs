// Stand-in for UnityEngine's network reachability and Ping: a real ICMP echo through .NET's Ping.
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public sealed class Ping
    {
        private readonly Task<System.Net.NetworkInformation.PingReply> _reply;

        public Ping(string address)
        {
            _reply = new System.Net.NetworkInformation.Ping().SendPingAsync(address, 2000);
        }

        public bool isDone => _reply.IsCompleted;

        public int time => _reply.IsCompletedSuccessfully && _reply.Result.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)_reply.Result.RoundtripTime : -1;

        /// <summary>
        /// Does nothing here; Unity's DestroyPing releases the ping's resources.
        /// </summary>
        public void DestroyPing()
        {
        }
    }
}

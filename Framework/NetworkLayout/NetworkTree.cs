namespace NetworkLayout
{
    /// <summary>
    /// The devices a protocol reaches; Root is the node a run talks to.
    /// </summary>
    public class NetworkTree
    {
        public NetworkTree(NetworkNode root)
        {
            Root = root;
        }

        public NetworkNode Root { get; }
    }
}

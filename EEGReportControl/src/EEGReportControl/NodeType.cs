namespace EEGReportControl
{
    public enum NodeType
    {
        /// <summary>
        /// Undefined is set to -1, so Node stays zero and is the default.
        /// </summary>
        Undefined = -1,
        Node,
        Leaf,
        /// <summary>
        /// A node that holds the leaves below it (the editors array reads it so).
        /// </summary>
        Root = Node
    }
}

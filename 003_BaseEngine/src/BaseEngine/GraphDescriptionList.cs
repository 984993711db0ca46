/*
 * Holds the graph descriptions, the selected graph, a graph limit and the main display rectangle.
 * m_CurrentGraph starts as GraphID.Invalid(), which is ID -1.
 */
namespace BaseEngine
{
    public class GraphDescriptionList
    {
        public GraphDescription[] m_List;
        public GraphID m_CurrentGraph = GraphID.Invalid();
        public int m_MaxGraphsCount;

        public int m_MainDisplayLeft;
        public int m_MainDisplayTop;
        public int m_MainDisplayRight;
        public int m_MainDisplayBottom;
    }
}

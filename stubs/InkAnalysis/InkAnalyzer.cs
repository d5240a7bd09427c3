// Stand-in for Microsoft Ink Analysis (see InkAnalysis.csproj): the members SmartShapeInkImp calls.
// Analysis succeeds and finds no ink drawing, so a stroke is kept as drawn.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Ink
{
    [Flags]
    public enum AnalysisModes
    {
        None = 0,
        AutomaticReconciliationEnabled = 1
    }

    public class AnalysisStatus
    {
        internal AnalysisStatus(bool successful)
        {
            Successful = successful;
        }

        public bool Successful { get; private set; }
    }

    public static class ContextNodeType
    {
        public static readonly Guid InkDrawing = new Guid("{061EC4FB-4B6B-4D91-B6F9-1B1D5ABA1D5F}");
    }

    public class ContextNode
    {
        public Guid Type { get; protected set; }
    }

    /// <summary>
    /// A recognised drawing: its shape's name and corner points.
    /// </summary>
    public class InkDrawingNode : ContextNode
    {
        private string m_ShapeName = "Other";

        public PointCollection HotPoints { get; private set; }

        public string GetShapeName()
        {
            return m_ShapeName;
        }
    }

    public class ContextNodeCollection : IEnumerable<ContextNode>
    {
        private readonly List<ContextNode> m_Nodes;

        internal ContextNodeCollection(List<ContextNode> nodes)
        {
            m_Nodes = nodes;
        }

        public int Count
        {
            get { return m_Nodes.Count; }
        }

        public IEnumerator<ContextNode> GetEnumerator()
        {
            return m_Nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class InkAnalyzer
    {
        private readonly StrokeCollection m_Strokes = new StrokeCollection();

        public AnalysisModes AnalysisModes { get; set; }

        public void AddStroke(Stroke stroke)
        {
            m_Strokes.Add(stroke);
        }

        public void RemoveStroke(Stroke stroke)
        {
            m_Strokes.Remove(stroke);
        }

        public AnalysisStatus Analyze()
        {
            return new AnalysisStatus(true);
        }

        public ContextNodeCollection FindNodesOfType(Guid nodeType)
        {
            return new ContextNodeCollection(new List<ContextNode>());
        }
    }
}

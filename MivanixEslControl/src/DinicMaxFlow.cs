using System;
using System.Collections.Generic;
using System.Linq;

namespace Mivanix.EslControl
{
    /// <summary>Represents an edge for bipartite matchnig using Dinic's algorithm.</summary>
    internal class FlowEdge
    {

        /// <summary>The left vertex to which this edge is pointing towards.</summary>
        public int LeftVertex { get; set; }

        /// <summary>The right vertex to which this edge is pointing towards.</summary>
        public int RightVertex { get; set; }

        /// <summary>The maximal flow that can flow through the edge.</summary>
        public int Capacity { get; set; }

        /// <summary>The number of flows passing through the edge.</summary>
        public int Flow { get; set; }

        /// <summary>Constructs an FlowEdge object.</summary>
        /// <param name="leftVertex">The left vertex to which this edge is pointing towards.</param>
        /// <param name="rightVertex">The right vertex to which this edge is pointing towards.</param>
        /// <param name="capacity">The maximal flow that can pass through the edge.</param>
        public FlowEdge(int leftVertex, int rightVertex, int capacity)
        {
            LeftVertex = leftVertex;
            RightVertex = rightVertex;
            Capacity = capacity;
            Flow = 0;
        }
    }

    /// <summary>Dinic's algorithm applied to solve the maximal flow problem.</summary>
    /// <remarks>
    /// See  <see href="http://en.wikipedia.org/wiki/Dinic's_algorithm">Dinic's algorithm</see>.
    /// </remarks>
    internal class DinicMaxFlow
    {

        /// <summary>
        /// Only the starting bound for a search; each edge's residual capacity lowers it along the
        /// path.
        /// </summary>
        private const int FLOW_INF = int.MaxValue;

        /// <summary>The adjacency list for the flow graph.</summary>
        public List<List<int>> AdjacencyList { get; private set; }

        /// <summary>The list of edges.</summary>
        private List<FlowEdge> Edges { get; set; }

        /// <summary>The total number of vertices in the graph.</summary>
        private int TotVertices { get; set; }

        /// <summary>The ID of the flow edges added to the graph so far.</summary>
        private int FlowEdgeId { get; set; }

        /// <summary>The source vertex in the flow graph.</summary>
        private int Source { get; set; }

        /// <summary>The sink vertex in the flow graph.</summary>
        private int Sink { get; set; }

        /// <summary>The level at which a vertex when visited during the breadth first search.</summary>
        private List<int> Level { get; set; }

        /// <summary>
        /// A pointer for the adjacency list used to avoid looking up edges that lead to a 
        /// dead end during the depth first search.
        /// </summary>
        private List<int> AdjacencyListPointer { get; set; }

        /// <summary>The queue used during the breadth first search.</summary>
        private Queue<int> Queue { get; set; }

        /// <summary>The current path during the matching search.</summary>
        private List<int> CurrentPath { get; set; }

        /// <summary>Returns a list of edges that form a maximum bipartite matching.</summary>
        /// <remarks>
        /// It is recommended to call FindMatching after in order to obtain a list of 
        /// edges connecting the vertices forming a perfect matching.
        /// </remarks>
        public List<List<int>> Matchings { get; private set; }

        /// <summary>Constructs a DinicMaxFlow object.</summary>
        /// <param name="totVertices">The total number of vertices in the graph.</param>
        public DinicMaxFlow(int totVertices)
        {
            // Vertex ids run from 0 to totVertices-1. Vertex 0 is the source and the last id is
            // the sink, so callers must number their graph that way.
            TotVertices = totVertices;
            FlowEdgeId = 0;
            Source = 0;
            Sink = TotVertices - 1;
            Matchings = new List<List<int>>();
            CurrentPath = new List<int>();
            Queue = new Queue<int>();
            Edges = new List<FlowEdge>();
            AdjacencyList = new List<List<int>>();
            Level = new List<int>(TotVertices);
            AdjacencyListPointer = new List<int>(TotVertices);
            for (int id = 0; id < TotVertices; id++)
            {
                AdjacencyList.Add(new List<int>());
                Level.Add(0);
                AdjacencyListPointer.Add(0);
            }
        }

        /// <summary>Adds an edge to the graph.</summary>
        /// <param name="leftVertex">The left vertex to which this edge is pointing towards.</param>
        /// <param name="rightVertex">The right vertex to which this edge is pointing towards.</param>
        /// <param name="capacity">The maximal flow that can flow through the edge.</param>
        public void AddEdge(int leftVertex, int rightVertex, int capacity)
        {
            // Forward and reverse edges sit at ids 2k and 2k+1, so id ^ 1 gives the partner. The
            // reverse edge has capacity 0 and gains residual capacity only as the forward flow
            // grows.
            Edges.Add(new FlowEdge(leftVertex, rightVertex, capacity));
            Edges.Add(new FlowEdge(rightVertex, leftVertex, 0));
            // The reverse edge is listed under rightVertex, so every edge in AdjacencyList[v] has
            // LeftVertex v.
            AdjacencyList[leftVertex].Add(FlowEdgeId);
            AdjacencyList[rightVertex].Add(FlowEdgeId + 1);
            FlowEdgeId += 2;
        }

        /// <summary>Performs a breadth first search on the graph.</summary>
        /// <returns>
        /// True if there is a path from the source to the sink in the graph, false otherwise.
        /// </returns>
        private bool BreadthFirstSearch()
        {
            // Expects every Level at -1 except the source at 0, with the source enqueued, as Start
            // sets up. Leaves Queue empty.
            while (Queue.Count > 0)
            {
                int currentVertex = Queue.Dequeue();
                for (int i = 0; i < AdjacencyList[currentVertex].Count; i++) {
                    int flowEdgeId = AdjacencyList[currentVertex][i];
                    // Only edges with a residual capacity of at least 1 join the level graph.
                    bool notSaturated = Edges[flowEdgeId].Capacity - Edges[flowEdgeId].Flow >= 1;
                    bool notMarked = Level[Edges[flowEdgeId].RightVertex] == -1;
                    if (notSaturated && notMarked)
                    {
                        Level[Edges[flowEdgeId].RightVertex] = Level[currentVertex] + 1;
                        Queue.Enqueue(Edges[flowEdgeId].RightVertex);
                    }
                }
            }
            return Level[Sink] != -1;
        }

        /// <summary>Performs depth first search on the graph.</summary>
        /// <param name="currentVertex">The current vertex during the DFS traversal.</param>
        /// <param name="flowPushedSoFar">The current minimum capacity along the path.</param>
        /// <returns>
        /// The maximum flow pushed along a path
        /// </returns>
        private int DepthFirstSearch(int currentVertex, int flowPushedSoFar)
        {
            // Returns the flow of a single augmenting path, not a blocking flow; Start repeats the
            // call until it returns 0.
            if (flowPushedSoFar == 0)
            {
                return 0;
            }
            if (currentVertex == Sink)
            {
                return flowPushedSoFar;
            }
            for (int i = AdjacencyListPointer[currentVertex]; i < AdjacencyList[currentVertex].Count; i++)
            {
                int flowEdgeId = AdjacencyList[currentVertex][i];
                int to = Edges[flowEdgeId].RightVertex;
                // Edges that skip a level or are saturated are dead for this phase, so the pointer
                // moves past them for good.
                if (Level[currentVertex] + 1 != Level[to] ||
                        Edges[flowEdgeId].Capacity - Edges[flowEdgeId].Flow < 1)
                {
                    AdjacencyListPointer[currentVertex]++;
                    continue;
                }
                int pushed = DepthFirstSearch(to, Math.Min(flowPushedSoFar,
                        Edges[flowEdgeId].Capacity - Edges[flowEdgeId].Flow));
                if (pushed == 0)
                {
                    continue;
                }
                Edges[flowEdgeId].Flow += pushed;
                // The paired edge takes the negative flow, which gives it residual capacity so a
                // later path can undo this push.
                Edges[flowEdgeId ^ 1].Flow -= pushed;
                return pushed;
            }
            return 0;
        }

        /// <summary>Executes Dinic's algorithm.</summary>
        /// <returns>The number of flow units pushed from the source to the sink.</returns>
        public int Start()
        {
            // Flows stay on the edges, so a second call returns only the extra flow that new edges
            // make possible.
            int maxFlow = 0;
            while (true)
            {
                // Each phase rebuilds the levels from scratch; the loop ends once the sink is
                // unreachable in the residual graph.
                for (int i = 0; i < Level.Count; i++)
                {
                    Level[i] = -1;
                }

                Level[Source] = 0;
                Queue.Enqueue(Source);
                if (!BreadthFirstSearch())
                {
                    break;
                }
                // Pointers restart each phase because the level graph has changed.
                for (int i = 0; i < AdjacencyListPointer.Count; i++)
                {
                    AdjacencyListPointer[i] = 0;
                }
                while (true)
                {
                    int pushed = DepthFirstSearch(Source, FLOW_INF);
                    if (pushed == 0)
                    {
                        break;
                    }
                    maxFlow += pushed;
                }
            }

            return maxFlow;
        }

        /// <summary>Returns a list of edges that form a maximum bipartite matching.</summary>
        /// <remarks>
        /// This method should be called after Start to ensure that the value for 
        /// Matchings is up to date.
        /// </remarks>
        /// <param name="currentVertex">The current vertex being visited during the traversal.</param>
        public void FindMatching(int currentVertex)
        {
            // Call after Start, usually with Source. It follows only edges with positive flow and
            // appends every vertex path that reaches the sink. Matchings keeps growing across
            // calls.
            CurrentPath.Add(currentVertex);
            if (currentVertex == Sink)
            {
                // A copy is stored because CurrentPath keeps changing.
                Matchings.Add(CurrentPath.GetRange(0, CurrentPath.Count));
            }
            foreach (int edgeId in AdjacencyList[currentVertex])
            {
                FlowEdge edge = Edges[edgeId];
                // LeftVertex always equals currentVertex for edges in its own list, so this picks
                // RightVertex unless the edge is a self-loop.
                int nextVertex = (edge.RightVertex == currentVertex ? edge.LeftVertex : edge.RightVertex);
                // Reverse edges carry zero or negative flow, so only forward edges that were used
                // are followed.
                if (edge.Flow > 0)
                {
                    FindMatching(nextVertex);
                }
            }
            // Removing on exit keeps CurrentPath equal to the recursion stack.
            CurrentPath.RemoveAt(CurrentPath.Count - 1);
        }
    }
}

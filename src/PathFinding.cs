/*
 * Finds the lowest-weight route through a graph of weighted nodes by exhaustive depth-first
 * search. Nodes and saved start/destination pairs (PathState) grow one element at a time and
 * round-trip through the serializeData string, which Start loads when no nodes exist. A
 * SearchResult sized to the node count carries the working route, the best route and the running
 * weight through every search, while each Node's Searched flag marks the current branch. Nodes
 * must exist before states or results are created, since both size arrays from nodeList.
 */
using UnityEngine;

public class PathFinding : MonoBehaviour {

    const string c_Waypoint = "WaypointID";
    const string c_Weight = "Weight";
    const string c_Connection = "Connections";
    const string c_Connect = "Connect";
    const string c_Position = "Position";
    const string c_Nodes = "Nodes";
    const string c_States = "States";
    const string c_Start = "Start";
    const string c_Stop = "Stop";

    /// <summary>
    /// Returns the first node with this waypoint ID; an unmatched ID also returns 0, so a miss
    /// cannot be told apart from a match at index 0.
    /// </summary>
    public int FindWaypointIndex(int waypointID)
    {
        Utils.Assert(nodeList != null, "Node list is null. Cannot find Waypoint ID.");
        for (int i = 0; i < nodeList.Length; ++i)
        {
            if (nodeList[i].Waypoint == waypointID)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// The strict comparison keeps the first nearest node on ties. A null list returns 0 and leaves
    /// distance unchanged; an empty list returns 0 with distance set to float.MaxValue.
    /// </summary>
    public int FindClosestNode(Vector3 pos,ref float distance)
    {
        if(nodeList == null)
            return 0;

        float bestDist = float.MaxValue;
        int best = 0;
        for(int i = 0; i < nodeList.Length;++i)
        {
            Vector3 dir = nodeList[i].Pos - pos;
            if(dir.magnitude < bestDist)
            {
                bestDist = dir.magnitude;
                best = i;
            }
        }

        distance = bestDist;
        return best;
    }

    /// <summary>
    /// Grows the array by one and copies every entry; the new node's index is the old length, which
    /// is the number Connections use to refer to it.
    /// </summary>
    public Node AllocateNode()
    {
        int oldLength = 0;
        if (nodeList!=null)
            oldLength = nodeList.Length;

        Node[] newList = new Node[oldLength + 1];
        for (int i = 0; i < oldLength; ++i)
            newList[i] = nodeList[i];

        newList[oldLength] = new Node();
        nodeList = newList;
        return newList[oldLength];
    }

    /// <summary>
    /// PathState's constructor sizes its arrays from nodeList, so nodes must be allocated before
    /// any state.
    /// </summary>
    public PathState AllocateState()
    {
        int oldLength = 0;

        if (states != null)
            oldLength = states.Length;

        PathState[] newList = new PathState[oldLength + 1];
        for (int i = 0; i < oldLength; ++i)
            newList[i] = states[i];

        newList[oldLength] = new PathState(0,0,this);
        states = newList;

        return newList[oldLength];
    }

    /// <summary>
    /// A fresh result has null arrays, so all three get one slot per node; that is enough for the
    /// working route because Searched flags stop a route from revisiting a node.
    /// </summary>
    public SearchResult CreateSearchResult()
    {
        SearchResult res = new SearchResult();
        if (res.FinalNodeList == null || res.FinalNodeList.Length < nodeList.Length)
            res.FinalNodeList = new int[nodeList.Length];

        if (res.NodeList == null || res.NodeList.Length < nodeList.Length)
            res.NodeList = new int[nodeList.Length];

        if (res.SearchWeight == null || res.SearchWeight.Length < nodeList.Length)
            res.SearchWeight = new float[nodeList.Length];

        res.Path = this;
        res.Reset();

        return res;
    }

    public PathState GetPathState(int ID)
    {
        if (states == null)
            return null;

        return states[ID];
    }

    public int NumPathStates
    {
        get
        {
            if (states == null)
                return 0;

            return states.Length;
        }
    }
    /// <summary>
    /// Searches from start to each searchThrough entry in turn, then to destination, clearing
    /// Searched flags before each leg. CurrentWeight takes each leg's FinalWeight, so legs weighing
    /// 3 and 5 end with FinalWeight 8, and a leg with no route carries MaxValue forward. Count
    /// returns to 0 after each leg, so each leg that finds a route rewrites FinalNodeList.
    /// </summary>
    public void SearchPath(int startNode,int destination,ref SearchResult result,int[] searchThrough)
    {
        Utils.Assert(nodeList != null,"There is nothing to search.");
        Utils.Assert(result != null,"The result structure has not been setup properly yet");

        if(nodeList == null || result == null)
            return;

        result.Reset();
        if(searchThrough != null)
        {
            for(int i = 0; i < searchThrough.Length;++i)
            {
                for (int j = 0; j < nodeList.Length; j++)
                    nodeList[j].Searched = false;

                SearchPathInternal(startNode,searchThrough[i],ref result,result.CurrentWeight);
                result.CurrentWeight = result.FinalWeight;
                result.FinalWeight = float.MaxValue;

                startNode = searchThrough[i];
            }
        }

        SearchPathInternal(startNode,destination,ref result,result.CurrentWeight);
    }

    /// <summary>
    /// Runs one search per listed state index and carries the weight through CurrentWeight, as
    /// SearchPath does; result.SearchWeight is used as it stands, not the states' own weights. A
    /// null list leaves the result cleared.
    /// </summary>
    public void SearchMultiStates(int[] stateList, ref SearchResult result)
    {
        Utils.Assert(nodeList != null, "There is nothing to search.");
        Utils.Assert(result != null, "The result structure has not been setup properly yet");

        if (nodeList == null || result == null)
            return;

        result.Count = 0;
        result.FinalCount = 0;
        result.FinalWeight = float.MaxValue;
        result.CurrentWeight = 0;
        result.pathArray = null;

        if (stateList == null)
            return;

        for (int i = 0; i < stateList.Length; ++i)
        {
            for (int j = 0; j < nodeList.Length; j++)
                nodeList[j].Searched = false;

            // Cleared for each state, so that state's route is judged against MaxValue rather than
            // the running total.
            result.FinalWeight = float.MaxValue;
            SearchPathInternal(states[stateList[i]].start, states[stateList[i]].destination, ref result, result.CurrentWeight);
            result.CurrentWeight = result.FinalWeight;
        }
    }

    public void SearchMultiStates(PathState[] stateList, ref SearchResult result)
    {
        Utils.Assert(nodeList != null, "There is nothing to search.");
        Utils.Assert(result != null, "The result structure has not been setup properly yet");

        if (nodeList == null || result == null)
            return;

        result.Count = 0;
        result.FinalCount = 0;
        result.FinalWeight = float.MaxValue;
        result.CurrentWeight = 0;
        result.pathArray = null;

        if (stateList == null)
            return;

        for (int i = 0; i < stateList.Length; ++i)
        {
            for (int j = 0; j < nodeList.Length; j++)
                nodeList[j].Searched = false;

            result.FinalWeight = float.MaxValue;
            SearchPathInternal(stateList[i].start, stateList[i].destination, ref result, result.CurrentWeight);
            result.CurrentWeight = result.FinalWeight;
        }
    }


    /// <summary>
    /// NodeList[0..Count) holds the route being explored and is used as a stack: Count is restored
    /// on every return, so sibling branches reuse the same slots. On recursive calls, weight
    /// already includes startNode's Weight and SearchWeight, which the caller adds; the top-level
    /// call passes only the carried weight.
    /// </summary>
    private void SearchPathInternal(int startNode,int destination,ref SearchResult result,float weight)
    {
        if(nodeList == null)
            return;

        int oldCount = result.Count;

        result.NodeList[result.Count] = startNode;
        ++result.Count;

        // The destination's Weight and SearchWeight are added to weight, and the route is kept
        // only if it is strictly cheaper, so the first of several equal-weight routes wins.
        if(startNode == destination)
        {
            weight += result.SearchWeight[startNode] + nodeList[startNode].Weight;
            if(weight < result.FinalWeight)
            {
                for(int i = 0; i < result.Count;++i)
                    result.FinalNodeList[i] = result.NodeList[i];

                result.FinalCount = result.Count;
                result.FinalWeight = weight;
            }
            result.Count = oldCount;
            return;
        }

        if (nodeList[startNode].Connections == null)
        {
            result.Count = oldCount;
            return;
        }

        // The flag is cleared again before returning, so the node is blocked only on this branch
        // and other branches may still pass through it.
        nodeList[startNode].Searched = true;
        for(int i = 0; i < nodeList[startNode].Connections.Length;++i)
        {
            int node = nodeList[startNode].Connections[i];
            if (nodeList[node].Searched)
                continue;

            // Prunes a neighbour whose Weight alone pushes the total past the best found;
            // SearchWeight is not part of this test.
            if (weight + nodeList[node].Weight > result.FinalWeight)
                continue;

            nodeList[node].Searched = true;
            SearchPathInternal(node,destination,ref result,weight + nodeList[node].Weight + result.SearchWeight[node]);
            nodeList[node].Searched = false;
        }
        nodeList[startNode].Searched = false;

        result.Count = oldCount;
    }

    /// <summary>
    /// Appends nodes, then states, from serializeData rather than replacing them, so calling it
    /// while nodes are present adds copies. States must follow nodes because they size their arrays
    /// from nodeList.
    /// </summary>
    public void LoadNodeList()
    {
        Database db = new Database();
        db.LoadDatabase(serializeData);

        Database nodeDB = db.GetSubDB(c_Nodes,false);
        if(nodeDB != null)
        {
            for(int i = 0; i < nodeDB.NumSubDB;++i)
            {
                Database data = nodeDB.GetSubDB(i);
                Node n = AllocateNode();
                n.Pos = data.GetSerializableString(c_Position).GetVector3();
                n.Weight = data.GetFloatValue(c_Weight, 1);
                n.Waypoint = data.GetIntValue(c_Waypoint,0);

                Database conDB = data.GetSubDB(c_Connection,false);
                if(conDB != null)
                {
                    // Keys are discarded; connections keep their stored entry order.
                    n.Connections = new int[conDB.NumIntEntries];
                    for(int j = 0; j < conDB.NumIntEntries;++j)
                    {
                        string id;
                        int node;
                        conDB.EnumIntEntries(j,out id,out node);
                        n.Connections[j] = node;
                    }
                }
            }
        }

        Database stateDB = db.GetSubDB(c_States, false);
        if(stateDB != null)
        {
            for(int i = 0; i < stateDB.NumSubDB;++i)
            {
                Database data = stateDB.GetSubDB(i);
                PathState s = AllocateState();
                s.start = data.GetIntValue(c_Start,0);
                s.destination = data.GetIntValue(c_Stop,0);
                SerializeData weights = data.GetSerializableString(c_Weight);
                // Keeps at least one weight per node; stored values fill the front and the rest
                // stay 0, so 3 stored values with 5 nodes give [w0, w1, w2, 0, 0].
                int length = Mathf.Max(weights.GetNumItems(),nodeList.Length);
                s.SearchWeights = new float[length];
                    
                for(int j = 0; j < weights.GetNumItems();++j)
                    s.SearchWeights[j] = weights.GetFloat();
            }
        }
    }

    /// <summary>
    /// Writes the layout LoadNodeList reads; sub-database names carry the index, but loading reads
    /// entries by position. States are written only when present, and nodeList must be non-null.
    /// </summary>
    public void SaveNodeList()
    {
        Database db = new Database();
        Database nodeDB = db.CreateSubDB(c_Nodes);
        for(int i = 0; i < nodeList.Length;++i)
        {
            Database data = nodeDB.CreateSubDB("Node" + i);
            SerializeData Position = new SerializeData();
            Position.SetVector3(nodeList[i].Pos);

            data.AddIntEntry(c_Waypoint, nodeList[i].Waypoint);
            data.SetStringValue(c_Position, Position.ToString());
            data.AddFloatEntry(c_Weight, nodeList[i].Weight);
            if (nodeList[i].Connections != null && nodeList[i].Connections.Length>0)
            {
                Database conDB = data.CreateSubDB(c_Connection);
                for (int j = 0; j < nodeList[i].Connections.Length; ++j)
                {
                    conDB.AddIntEntry(c_Connect + j, nodeList[i].Connections[j]);
                }
            }
        }

        if (states != null)
        {
            Database stateDB = db.CreateSubDB(c_States);
            for (int i = 0; i < states.Length; ++i)
            {
                Database data = stateDB.CreateSubDB("State " + i);
                data.AddIntEntry(c_Start, states[i].start);
                data.AddIntEntry(c_Stop, states[i].destination);
                SerializeData weights = new SerializeData();
                for (int j = 0; j < states[i].SearchWeights.Length; ++j)
                {
                    weights.SetFloat(states[i].SearchWeights[j]);
                }
                data.AddStringEntry(c_Weight, weights.ToString());
            }
        }

        serializeData = db.ToString();
    }

    /// <summary>
    /// Loads only when nodeList is null, because LoadNodeList appends to nodeList.
    /// </summary>
    void Start()
    {
        if(nodeList == null)
            LoadNodeList();
    }

    public string serializeData;
    public Node[] nodeList;
    public PathState[] states;

    /// <summary>
    /// Weight is the cost of entering the node; Searched is scratch state owned by the search and
    /// is true only while the node is on the branch being explored.
    /// </summary>
    public class Node
    {
        /// <summary>
        /// Adds a one-way link; negative indices are ignored, while duplicates and out-of-range
        /// indices are not checked.
        /// </summary>
        public void AddConnector(int node)
        {
            if(node < 0)
                return;

            int oldLength = 0;
            if(Connections != null)
                oldLength = Connections.Length;

            int[] newC = new int[oldLength + 1];
            for(int i = 0; i < oldLength; ++i)
                newC[i] = Connections[i];

            newC[oldLength] = node;
            Connections = newC;
        }

        public Vector3 Pos = Vector3.zero;
        public float Weight = 1;
        public int[] Connections;
        public int Waypoint;
        public bool Searched;
    }

    /// <summary>
    /// Holds a saved start/destination pair with its own per-node search weights, plus a cached
    /// result and distance.
    /// </summary>
    public class PathState
    {
        public int start;
        public int destination;
        public float[] SearchWeights;

        public PathFinding path;
        public float distance = 0;
        public SearchResult result;


        public PathState(int start,int dest,PathFinding p)
        {
            this.start = start;
            this.destination = dest;
            this.path = p;
            this.SearchWeights = new float[path.nodeList.Length];
            this.result = p.CreateSearchResult();
        }

        public void Reset()
        {
            result.Reset();
        }
        /// <summary>
        /// Reuses the result while it holds a route (FinalCount &gt; 0); otherwise it copies
        /// SearchWeights in, up to the shorter array, and searches again. A failed search leaves
        /// FinalCount at 0, so the next call retries.
        /// </summary>
        public SearchResult GetSearchResult()
        {
            if(result.IsValidSearch)
                return result;

            if (SearchWeights != null)
            {
                int length = Mathf.Min(result.SearchWeight.Length, SearchWeights.Length);
                for (int i = 0; i < length; ++i)
                    result.SearchWeight[i] = SearchWeights[i];
            }

            path.SearchPath(start, destination, ref result, null);

            return result;
        }

        /// <summary>
        /// distance is cached once it is positive; a 0, from no route or a zero-length route, is
        /// recomputed on every read.
        /// </summary>
        public float Distance
        {
            get
            {
                if (distance > 0)
                    return distance;

                if (result.IsValidSearch == false)
                    GetSearchResult();

                if (result.IsValidSearch == false)
                    return 0;

                distance = result.GetPath().Distance;
                return distance;
            }
        }
    }

    /// <summary>
    /// NodeList and Count hold the route being explored, FinalNodeList and FinalCount the best
    /// route found with total FinalWeight, CurrentWeight the weight carried into the next leg, and
    /// SearchWeight an extra cost for each node entered.
    /// </summary>
    public class SearchResult
    {
        public int[] FinalNodeList;
        public int FinalCount;
        public float FinalWeight;
        public float CurrentWeight;

        public int[] NodeList;
        public float[] SearchWeight;
        public int Count;

        public PathFinding Path;

        public InterpVector3Array pathArray;

        public void Reset()
        {
            Count = 0;
            FinalCount = 0;
            FinalWeight = float.MaxValue;
            CurrentWeight = 0;
            pathArray = null;
        }

        public bool IsValidSearch {get { return FinalCount > 0; }}

        /// <summary>
        /// Builds and caches the route's positions; MetaData gets a copy of its node indices, so
        /// later searches that rewrite FinalNodeList leave it unchanged.
        /// </summary>
        public InterpVector3Array GetPath()
        {
            if (pathArray != null)
                return pathArray;

            Vector3[] m_nodeArray = new Vector3[FinalCount];

            for (int i = 0; i < FinalCount; ++i)
                m_nodeArray[i] = Path.nodeList[FinalNodeList[i]].Pos;

            pathArray = new InterpVector3Array(m_nodeArray);
            int[] newList = new int[FinalCount];

            for (int i = 0; i < FinalCount; ++i)
                newList[i] = FinalNodeList[i];

            pathArray.MetaData = newList;
            return pathArray;
        }
    }
}

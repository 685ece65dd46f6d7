/*
 * Holds a node graph (positions in Nodes, undirected links in Arcs) and finds shortest routes over
 * it. It also offers editing helpers that add, split and delete nodes and arcs. Init must run
 * first: it creates the way and heap lists and rebuilds FindNodes, the per-node adjacency and
 * search state. FindPath seeds one or two start nodes, then repeatedly expands the nearest open
 * node through ProcessNodeOpt until the target is reached or nothing is left. The editing helpers
 * change only Nodes, Arcs and NodeInfo, so searches see those edits after the next Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class dPath: MonoBehaviour
{
    /// <summary>
    /// Stands for an unreached distance. GetNearestNodeFromHeap only picks nodes whose Distance is
    /// below it, and GetNearest ignores nodes at least this far away.
    /// </summary>
    public const float infinity = 5e6f;

    public bool AutoConnect;
    public bool RenderPath;
    public Color PathColor = Color.black;
    public Color ArrowColor = Color.white;
    public List<Vector2> Nodes;
    public List<dArc> Arcs;
    public List<dNodeInfo> NodeInfo;   //для расширения 
    public dFindNode[] FindNodes;
    public float NodeSize = 2;
    /// <summary>
    /// Snapshot of node positions taken by Init. Later edits to Nodes do not change it.
    /// </summary>
    public static Vector2[] data;
    /// <summary>
    /// When true, nodes flagged Obstacle are never put in the heap. They can still be reached and
    /// returned as the target, but they are never expanded.
    /// </summary>
    public static bool withObstacle = true;  //учитывать или не учитывать препятствия

    List<int> way;        //искомый путь
    /// <summary>
    /// A plain list. AddToHeap does not check for duplicates, and RemoveFromHeap removes one entry
    /// per call.
    /// </summary>
    List<int> heap;       //куча проверенных узлов между которыми нужно выбрать ближайший к единственному начальному узлу
    int aim;
    bool isFind;          //найден ли путь
    static dPath path;

    /// <summary>
    /// Finds the scene's dPath on first access and caches it in the static field.
    /// </summary>
    public static dPath Instance
    {
        get
        {
            if (path == null) path = (dPath)FindObjectOfType(typeof(dPath));
            return path;
        }
    }

    /// <summary>
    /// Searches from the worker's two current nodes and position. It stores a copy of the route in
    /// worker.tmpWay, or null with an error log, and returns whether the target was reached.
    /// </summary>
    public bool FindPath(int target, DMove worker)
    {
        var tmpway = FindPath(target, worker.move.IBeg, worker.move.IEnd, worker.move.CurPos);

        if (tmpway == null)
        {
            worker.tmpWay = null;
            Debug.LogError("Can't find the way.The way is null.");
        }
        else
            worker.tmpWay = new List<int>(tmpway);

        return isFind;
    }

    /// <summary>
    /// Returns the node indices leading to target, or null when the heap empties first. The search
    /// resets every node's Close, Distance and Way, because dFindNode keeps them from the previous
    /// call.
    /// </summary>
    public int[] FindPath(int target, int beg, int end, Vector2 pos)
    {//нахождение пути из одного из двух возможных начальных узлов
     //beg и end-номера узлов в которые нужно попасть tar-номер конечного узла

        aim = target;
        isFind = false;
        way.Clear();
        heap.Clear();

        //подготовка массива узлов для поиска
        foreach (dFindNode f in FindNodes)
        {
            f.Close = false;
            f.Distance = infinity;
            f.Way.Clear();
        }

        // Single start node: its distance is zero and it is left open with an empty Way, so the
        // first loop pass expands it.
        if (beg == end)
        {//если оба варианта с одним узлом(если залез на узлы с одной стороны)
            if (end == aim) isFind = true;
            FindNodes[beg].Distance = 0;
            AddToHeap(beg);
        }
        else
        {//если узлы разные или если входной узел-выходной
            // Seeding each start node with its straight-line distance from pos makes the search
            // favour whichever node is nearer. Both are closed so that neither is re-entered from
            // the other.
            FindNodes[beg].Distance = (Nodes[beg] - pos).magnitude;
            FindNodes[end].Distance = (Nodes[end] - pos).magnitude;

            // Standing on the target already: the route is just the target and the loop is
            // skipped.
            if (beg == aim || end == aim)
            {//если залез на конечный узел
                way.Add(aim);
                isFind = true;
            }
            else
            {
                FindNodes[beg].Close = true;
                FindNodes[end].Close = true;
                FindNodes[beg].Way.Add(beg);
                FindNodes[end].Way.Add(end);
                AddToHeap(beg);
                AddToHeap(end);
            }
        }


        // Dijkstra-style loop. Each pass takes the open node with the smallest Distance and
        // relaxes its links. ProcessNodeOpt sets isFind and way when it reaches aim.
        while (!isFind)
        {
            int iNodeNearest = GetNearestNodeFromHeap();
            if (iNodeNearest == -1) return null;     //в куче больше нет узлов(путь не найден)

            ProcessNodeOpt(iNodeNearest);
        }

        return way.ToArray();
    }

    /// <summary>
    /// Must run before FindPath. It replaces every dFindNode, which clears Obstacle flags and
    /// timeOut values set earlier.
    /// </summary>
    public void Init()
    {
        way = new List<int>();
        heap = new List<int>();
        InitPath();
        data = GetPath();
    }

    /// <summary>
    /// Draws the arcs when enabled and counts each node's timeOut down by dMain.dt, stopping at
    /// zero.
    /// </summary>
    public void MyUpdate()
    {
        RendPath();
        for (int i = 0; i < FindNodes.Length; i++)
            if (FindNodes[i].timeOut > 0)
            {
                FindNodes[i].timeOut -= dMain.dt;
                if (FindNodes[i].timeOut < 0) FindNodes[i].timeOut = 0;
            }
    }




    /// <summary>
    /// Plain relaxation. Each open neighbour whose distance through nod is shorter gets nod's Way
    /// plus itself and is queued unless it is a blocked obstacle. The search ends as soon as aim is
    /// improved. Only then is nod closed and dropped from the heap.
    /// </summary>
    void ProcessNode(int nod)
    {
        for (int j = FindNodes[nod].nLinks, i = 0; i < j; i++)
        {//перебор всех связанных с текущим, узлов
            int inod = FindNodes[nod].links[i];
            if (!FindNodes[inod].Close)
            {//если с этим узлом еще не все определено во время поиска
                float d_tmp = FindNodes[nod].distance[i] + FindNodes[nod].Distance;
                if (d_tmp < FindNodes[inod].Distance)
                {
                    FindNodes[inod].Distance = d_tmp;
                    FindNodes[inod].Way.Clear();
                    for (int jw = FindNodes[nod].Way.Count, iw = 0; iw < jw; iw++)
                        FindNodes[inod].Way.Add(FindNodes[nod].Way[iw]);
                    FindNodes[inod].Way.Add(inod);

                    if (inod == aim)
                    {
                        way = new List<int>(FindNodes[aim].Way);
                        isFind = true;
                        return;
                    }

                    if (!withObstacle)
                        AddToHeap(inod);
                    else if (!FindNodes[inod].Obstacle) AddToHeap(inod);
                }
            }
        }


        FindNodes[nod].Close = true;
        RemoveFromHeap(nod);
    }

    /// <summary>
    /// Same relaxation, except that runs of nodes with exactly two links are walked through in one
    /// step instead of being queued one by one.
    /// </summary>
    void ProcessNodeOpt(int nod)
    {//версия алгоритма с резко сниженным количеством расчетов
        for (int j = FindNodes[nod].nLinks, i = 0; i < j; i++)
        {//перебор всех связанных с текущим, узлов
            int inod = FindNodes[nod].links[i];
            if (!FindNodes[inod].Close)
                if (inod == aim || FindNodes[inod].nLinks != 2)
                {//если конечный путь или соединен более чем с 2 узлами( перекресток)
                    if (inod != aim && FindNodes[inod].nLinks < 2)
                    {
                        FindNodes[inod].Close = true; //не переходим в такие не конечные узлы
                        continue; //продолжаем проверять остальные узлы
                    }

                    float d_tmp = FindNodes[nod].distance[i] + FindNodes[nod].Distance; //расстояние до нового узла со стороны того куда зашли
                    if (d_tmp < FindNodes[inod].Distance)
                    {
                        FindNodes[inod].Distance = d_tmp;
                        // A new list, so later changes to one node's Way cannot alter another's.
                        FindNodes[inod].Way = new List<int>(FindNodes[nod].Way);
                        FindNodes[inod].Way.Add(inod);

                        if (!withObstacle)
                            AddToHeap(inod);
                        else if (!FindNodes[inod].Obstacle) AddToHeap(inod);
                    }
                    // Checked even when no improvement was made, so the result is aim's best
                    // recorded Way.
                    if (inod == aim)
                    {
                        way = new List<int>(FindNodes[inod].Way);
                        isFind = true;
                        return;
                    }
                }
                else
                {//перебор цепочки узлов, которые связаны ровно с двумя узлами
                    if (!withObstacle || !FindNodes[inod].Obstacle)
                    {//если не препятствие
                        List<int> chain = new List<int>();
                        chain.Add(inod);
                        float d = FindNodes[nod].distance[i];
                        int prevNod = nod;
                        int curNod = inod;
                        while (true)
                        {
                            if (curNod != aim && FindNodes[curNod].nLinks < 2)
                            {//если тупик
                                FindNodes[curNod].Close = true;
                                break;
                            }

                            int nextNod = 0;
                            // A two-link node has two entries, so the next step is whichever entry
                            // is not the node just left.
                            if (FindNodes[curNod].links[0] == prevNod) nextNod = 1;

                            int linkNodTmp = FindNodes[curNod].links[nextNod];
                            d += FindNodes[curNod].distance[nextNod];
                            // Intermediate chain nodes are closed and never queued, so only the
                            // chain's far end is expanded later.
                            FindNodes[curNod].Close = true;
                            chain.Add(linkNodTmp);

                            if (FindNodes[linkNodTmp].nLinks != 2 || linkNodTmp == aim)
                            {//дошли до крайнего узла или до перекрестка
                                float d_tmp = FindNodes[nod].Distance + d; //расстояние до нового узла со стороны того куда зашли
                                if (d_tmp < FindNodes[linkNodTmp].Distance)
                                {
                                    FindNodes[linkNodTmp].Distance = d_tmp;
                                    FindNodes[linkNodTmp].Way = new List<int>(FindNodes[nod].Way);
                                    FindNodes[linkNodTmp].Way.AddRange(chain);

                                    if (!withObstacle)
                                        AddToHeap(linkNodTmp);
                                    else if (!FindNodes[linkNodTmp].Obstacle) AddToHeap(linkNodTmp);
                                }
                                if (linkNodTmp == aim)
                                {
                                    isFind = true;
                                    way = new List<int>(FindNodes[linkNodTmp].Way);
                                    return;
                                }
                                break;
                            }
                            else
                            {
                                // The walk stops at a closed node or a blocked obstacle. Nodes
                                // already walked stay closed without a Distance update.
                                if (FindNodes[linkNodTmp].Close || withObstacle && FindNodes[linkNodTmp].Obstacle) break;
                                prevNod = curNod;
                                curNod = linkNodTmp;
                            }
                        }
                    }
                }
        }

        // Closing nod after all of its links are handled keeps it from being picked again.
        FindNodes[nod].Close = true;
        RemoveFromHeap(nod);
    }


    void AddToHeap(int nod)
    {
        heap.Add(nod);
    }

    void RemoveFromHeap(int nod)
    {
        // Only the first matching entry is removed.
        for (int j = heap.Count, i = 0; i < j; i++)
            if (heap[i] == nod)
            {
                heap.RemoveAt(i);
                break;
            }
    }

    /// <summary>
    /// Linear scan. It returns -1 when the heap is empty or every queued Distance is at least
    /// infinity. With a strict comparison, ties keep the earliest entry.
    /// </summary>
    int GetNearestNodeFromHeap()
    {
        float dmin = infinity;
        int index = -1;
        for (int j = heap.Count, i = 0; i < j; i++)
        {
            int idx = heap[i];
            if (FindNodes[idx].Distance < dmin)
            {
                dmin = FindNodes[idx].Distance;
                index = idx;
            }
        }
        return index;
    }

    Vector2[] GetPath()
    {//просто сохранение всех точек в массив
        int size = Nodes.Count;
        Vector2[] localPath = new Vector2[size];
        for (int i = 0; i < size; i++)
            localPath[i] = Nodes[i];
        return localPath;
    }

    /// <summary>
    /// Two passes over Arcs are needed. The first computes each arc's length and counts links per
    /// node so InitLinks can size the arrays. The second fills those arrays through AddLink. An arc
    /// listed twice is counted and linked twice. Links are sorted by length at the end.
    /// </summary>
    void InitPath()
    {
        int nNodes = Nodes.Count;
        FindNodes = new dFindNode[nNodes];
        for (int i = 0; i < nNodes; i++)
            FindNodes[i] = new dFindNode();

        foreach (dArc a in Arcs)
        {
            a.Distance = (Nodes[a.End] - Nodes[a.Beg]).magnitude;
            FindNodes[a.Beg].nLinks++;
            FindNodes[a.End].nLinks++;
        }
        foreach (dFindNode n in FindNodes) n.InitLinks();

        foreach (dArc a in Arcs)
        {
            FindNodes[a.Beg].AddLink(a.End, a.Distance);
            FindNodes[a.End].AddLink(a.Beg, a.Distance);
        }

        foreach (dFindNode n in FindNodes) n.Sort();
    }

    void RendPath()
    {
        if (RenderPath)
        {
            for (int i = 0; i < Arcs.Count; i++)
            {
                Debug.DrawLine(Nodes[Arcs[i].Beg], Nodes[Arcs[i].End], PathColor);
            }
        }
    }

    /// <summary>
    /// Поиск ближайшего к точке узла
    /// </summary>
    public int GetNearest(Vector3 pos)
    {
        int nearest = -1;
        if (Nodes.Count > 0)
        {
            float d_min = infinity;
            for (int i = 0; i < Nodes.Count; i++)
            {
                float dx = pos.x - Nodes[i].x;
                float dy = pos.y - Nodes[i].y;
                float d = Mathf.Sqrt(dx * dx + dy * dy);
                if (d < d_min)
                {
                    nearest = i;
                    d_min = d;
                }
            }
        }
        return nearest;
    }

    /// <summary>
    /// Добавление узла
    /// </summary>
    public int AddPoint(Vector2 pos)
    {
        Nodes.Add(pos);
        NodeInfo.Add(new dNodeInfo(Vector2.zero));
        return Nodes.Count - 1;
    }

    /// <summary>
    /// Соединение узлов
    /// </summary>
    public void AddArc(int node1, int node2)
    {
        Arcs.Add(new dArc(node1, node2));
    }

    /// <summary>
    /// Проверка, если ли путь между этими двумя узлами
    /// </summary>
    public bool IsArc(int beg, int end)
    {
        for (int i = 0; i < Arcs.Count; i++)
        {
            if ((Arcs[i].Beg == beg && Arcs[i].End == end) || (Arcs[i].Beg == end && Arcs[i].End == beg))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Удаление пути между двумя узлами
    /// </summary>
    public void DeleteArc(int beg, int end)
    {
        for (int i = 0; i < Arcs.Count; i++)
        {
            if ((Arcs[i].Beg == beg && Arcs[i].End == end) || (Arcs[i].Beg == end && Arcs[i].End == beg))
                Arcs.RemoveAt(i--);
        }
    }

    /// <summary>
    /// Удаление узла
    /// </summary>
    public void DeleteNode(int iNode)
    {
        Nodes.RemoveAt(iNode);
        NodeInfo.RemoveAt(iNode);
        bool again = true;
        while (again)
        {
            again = false;
            for (int i = 0; i < Arcs.Count; i++)
                if (Arcs[i].Beg == iNode || Arcs[i].End == iNode)
                {
                    Arcs.RemoveAt(i);
                    again = true;
                    break;
                }
        }
        for (int i = 0; i < Arcs.Count; i++)
        {
            if (Arcs[i].Beg > iNode) Arcs[i].Beg--;
            if (Arcs[i].End > iNode) Arcs[i].End--;
        }
    }

    /// <summary>
    /// Picks the first arc from iNode whose other end meets the test for dir. dir 0 needs x at or
    /// below iNode's x, 1 needs x at or above, 2 needs y at or above, and 3 needs y at or below. It
    /// removes that arc and inserts a new node at iNode's position between the two ends. It returns
    /// the new index, or -1 when no arc matches.
    /// </summary>
    public int InsertNodeByDir(int iNode, int dir)
    {//находит в соответсвии с напарвлениями путь исходящий с данного узла и создает новый узел на нем
        int node2 = -1;
        int newNode = -1;

        if (dir == 0)
            for (int i = 0; i < Arcs.Count; i++)
            {
                if (Arcs[i].Beg == iNode && Nodes[Arcs[i].End].x <= Nodes[iNode].x)
                {
                    node2 = Arcs[i].End;
                    Arcs.RemoveAt(i);
                    break;
                }
                else
                    if (Arcs[i].End == iNode && Nodes[Arcs[i].Beg].x <= Nodes[iNode].x)
                {
                    node2 = Arcs[i].Beg;
                    Arcs.RemoveAt(i);
                    break;
                }
            }

        if (dir == 1)
            for (int i = 0; i < Arcs.Count; i++)
            {
                if (Arcs[i].Beg == iNode && Nodes[Arcs[i].End].x >= Nodes[iNode].x)
                {
                    node2 = Arcs[i].End;
                    Arcs.RemoveAt(i);
                    break;
                }
                else
                    if (Arcs[i].End == iNode && Nodes[Arcs[i].Beg].x >= Nodes[iNode].x)
                {
                    node2 = Arcs[i].Beg;
                    Arcs.RemoveAt(i);
                    break;
                }
            }

        if (dir == 2)
            for (int i = 0; i < Arcs.Count; i++)
            {
                if (Arcs[i].Beg == iNode && Nodes[Arcs[i].End].y >= Nodes[iNode].y)
                {
                    node2 = Arcs[i].End;
                    Arcs.RemoveAt(i);
                    break;
                }
                else
                    if (Arcs[i].End == iNode && Nodes[Arcs[i].Beg].y >= Nodes[iNode].y)
                {
                    node2 = Arcs[i].Beg;
                    Arcs.RemoveAt(i);
                    break;
                }
            }

        if (dir == 3)
            for (int i = 0; i < Arcs.Count; i++)
            {
                if (Arcs[i].Beg == iNode && Nodes[Arcs[i].End].y <= Nodes[iNode].y)
                {
                    node2 = Arcs[i].End;
                    Arcs.RemoveAt(i);
                    break;
                }
                else
                    if (Arcs[i].End == iNode && Nodes[Arcs[i].Beg].y <= Nodes[iNode].y)
                {
                    node2 = Arcs[i].Beg;
                    Arcs.RemoveAt(i);
                    break;
                }
            }
        // The new node starts at iNode's coordinates, so its arc to iNode has zero length until it
        // is moved.
        if (node2 > -1)
        {
            Nodes.Add(Nodes[iNode]);
            NodeInfo.Add(new dNodeInfo(Nodes[iNode]));
            newNode = Nodes.Count - 1;
            AddArc(iNode, newNode);
            AddArc(node2, newNode);
        }

        return newNode;
    }

}

/// <summary>
/// One entry per node index, kept in step with Nodes by AddPoint, InsertNodeByDir and DeleteNode.
/// </summary>
[Serializable]
public class dNodeInfo
{ //дополнительная информация об узле-расширение класса для редактора
    public Vector2 dir;
    public dNodeInfo(Vector2 d)
    {
        dir = d;
    }
}

/// <summary>
/// Distance stays zero until InitPath computes it from the end positions.
/// </summary>
[Serializable]
public class dArc        //данные о соединениях(дугах графа)
{
    public int Beg;      //номер начального узла
    public int End;      //номер конечного узла
    public float Distance;
    public dArc(int node1, int node2)
    {
        Beg = node1; End = node2;
    }
}

/// <summary>
/// Holds one node's adjacency arrays and its state for the current search.
/// </summary>
public class dFindNode
{//класс необходимый для поиска пути

    public bool Obstacle;//для того чтобы бы сразу видеть что это препятствие
    public bool Close;//виден ли этот узел при создании куч

    public float Distance;//расстояние до него во время создания путей
    public List<int> Way;//как мы до него доходим во время создания путей(номера узлов)

    public int[] links;//номера прилинкованных к узлу узлов
    public float[] distance;//растояние до прилинкованных узлов
    public int nLinks;//количество всех узлов, подключенных к данному узлу
    public float timeOut;//время для работы строителя по работе с этим узлом

    /// <summary>
    /// Next free slot for AddLink. It is not reset, so each instance is filled once, right after
    /// InitLinks.
    /// </summary>
    int ilink;

    public dFindNode()
    {
        Close = false;
        Distance = 0;
        Way = new List<int>();
        nLinks = 0;
        ilink = 0;
        Obstacle = false;
        timeOut = 0;
    }

    public void InitLinks()
    {
        // Must run after nLinks is fully counted and before any AddLink call.
        links = new int[nLinks];
        distance = new float[nLinks];
    }

    public void AddLink(int nod, float dist)
    {
        links[ilink] = nod;
        distance[ilink] = dist;
        ilink++;
    }

    /// <summary>
    /// Bubble sort by distance. Each link index moves with its distance, so the pairs stay matched.
    /// </summary>
    public void Sort()
    {//сортирует в порядке возрастания путей от одного узла к другому
        int tmplink;
        float tmpdist;
        for (int i = 0; i < nLinks - 1; i++)
        {
            for (int j = 0; j < nLinks - i - 1; j++)
            {
                if (distance[j] > distance[j + 1])
                {
                    tmpdist = distance[j];
                    distance[j] = distance[j + 1];
                    distance[j + 1] = tmpdist;
                    tmplink = links[j];
                    links[j] = links[j + 1];
                    links[j + 1] = tmplink;
                }
            }
        }
    }
}

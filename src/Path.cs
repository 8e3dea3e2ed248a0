using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// A route across the board: an ordered list of nodes from the start to the end, read from an
    /// encrypted XML file such as &lt;Path flight="false"&gt;&lt;N&gt;0,9 0,10&lt;/N&gt;&lt;N&gt;6,9 6,10 7,9 7,10&lt;/N&gt;…&lt;/Path&gt;.
    /// Each N holds the 1, 2 or 4 tiles of one PathNode as "x,y" pairs, x the column and y the row
    /// as in the board file. One Path is shared by every enemy sent along it, so it keeps no walking
    /// position: each enemy holds the node it is travelling to.
    /// </summary>
    class Path
    {
        // distance between two points of drawPoints, in points (half a tile)
        private const float DRAW_POINT_SPACING = 15;

        public bool isFlightPath;

        // start to end, the sum of the distances between the centres of consecutive nodes
        public float totalDistance;

        // points along the path with the direction of travel, for the path effects; built once,
        // because PathEffectManager finds a flight path's colour by this list's identity
        public List<DrawPoint> drawPoints;

        private List<PathNode> nodes;

        public Path(string file, Board board)
        {
            nodes = new List<PathNode>(20);
            drawPoints = new List<DrawPoint>(200);

            Stream input = new FileStream(file, FileMode.Open, FileAccess.Read);
            BinaryReader dataReader = new BinaryReader(input);
            byte[] data = DataProtection.DecryptBytes(dataReader.ReadBytes((int)dataReader.BaseStream.Length), "LEVEL_FILE_PASSWORD", "LEVEL_FILE_SALT");
            dataReader.Close();
            input.Close();
            input = new MemoryStream(data, 0, data.Length);
            XmlReader reader = XmlReader.Create(input);

            List<List<Tile>> tiles = board.theBoard();
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Path")
                {
                    isFlightPath = reader.GetAttribute("flight") == "true";
                    reader.Read();
                }
                else if (reader.Name == "N")
                {
                    // Reading the content moves the reader on to the next node, so no Read here.
                    string[] pairs = reader.ReadElementContentAsString().Split(' ');
                    Tile[] t = new Tile[pairs.Length];
                    for (int i = 0; i < pairs.Length; i++)
                    {
                        string[] xy = pairs[i].Split(',');
                        // the board is indexed by row first, like Board.load
                        t[i] = tiles[int.Parse(xy[1])][int.Parse(xy[0])];
                    }
                    if (t.Length == 1)
                    {
                        nodes.Add(new PathNode(t[0]));
                    }
                    else if (t.Length == 2)
                    {
                        nodes.Add(new PathNode(t[0], t[1]));
                    }
                    else
                    {
                        nodes.Add(new PathNode(t[0], t[1], t[2], t[3]));
                    }
                }
                else
                {
                    reader.Read();
                }
            }
            reader.Close();
            input.Close();

            buildDrawPoints();
        }

        /// <summary>
        /// Places a point every DRAW_POINT_SPACING along the legs between node centres, carrying the
        /// spacing over the corners, plus one on the last node. Also sums totalDistance.
        /// </summary>
        private void buildDrawPoints()
        {
            float nextPoint = 0;
            float angle = 0;
            totalDistance = 0;
            for (int i = 0; i < nodes.Count - 1; i++)
            {
                Vector2 from = nodes[i].center;
                Vector2 to = nodes[i + 1].center;
                float length = Vector2.Distance(from, to);
                angle = XnaUtility.calcAngle(ref from, ref to);
                while (nextPoint < totalDistance + length)
                {
                    drawPoints.Add(new DrawPoint(Vector2.Lerp(from, to, (nextPoint - totalDistance) / length), angle));
                    nextPoint += DRAW_POINT_SPACING;
                }
                totalDistance += length;
            }
            drawPoints.Add(new DrawPoint(nodes[nodes.Count - 1].center, angle));
        }

        public PathNode getStart()
        {
            return nodes[0];
        }

        /// <summary>
        /// The node after n, found by reference; callers check isLastNode first.
        /// </summary>
        public PathNode nextNode(PathNode n)
        {
            return nodes[nodes.IndexOf(n) + 1];
        }

        public bool isLastNode(PathNode n)
        {
            return n == nodes[nodes.Count - 1];
        }

        public PathNode nodeAt(int i)
        {
            return nodes[i];
        }

        public int size()
        {
            return nodes.Count;
        }
    }
}

// g3 (geometry3Sharp) 的替身：只有 Program.cs 用到的成员
using System;
using System.Collections.Generic;
using System.Linq;

namespace g3
{
    public struct Vector3d
    {
        public double x, y, z;
    }

    public struct Index3i
    {
        public int a, b, c;
    }

    public enum IOCode
    {
        Ok
    }

    public struct IOReadResult
    {
        public IOCode code;
    }

    public class ReadOptions
    {
        public bool ReadMaterials;
    }

    public class DMesh3Builder
    {
        public List<DMesh3> Meshes = new List<DMesh3>();
    }

    public class DMesh3
    {
        internal List<double[]> V = new List<double[]>();
        internal List<int[]> T = new List<int[]>();

        public int TriangleCount => T.Count;

        public IEnumerable<int> TriangleIndices() => Enumerable.Range(0, T.Count);

        public Index3i GetTriangle(int tid) => new Index3i { a = T[tid][0], b = T[tid][1], c = T[tid][2] };

        public Vector3d GetVertex(int vid) => new Vector3d { x = V[vid][0], y = V[vid][1], z = V[vid][2] };
    }

    public class STLReader
    {
        // 每 9 个数一个三角形，同一坐标只一个顶点
        public IOReadResult Read(Single[] data, ReadOptions options, DMesh3Builder builder)
        {
            DMesh3 mesh = new DMesh3();
            var ids = new Dictionary<(float, float, float), int>();
            for (int i = 0; i + 9 <= data.Length; i += 9)
            {
                int[] t = new int[3];
                for (int k = 0; k < 3; k++)
                {
                    var p = (data[i + 3 * k], data[i + 3 * k + 1], data[i + 3 * k + 2]);
                    if (!ids.TryGetValue(p, out t[k]))
                    {
                        ids[p] = t[k] = mesh.V.Count;
                        mesh.V.Add(new double[] { p.Item1, p.Item2, p.Item3 });
                    }
                }
                mesh.T.Add(t);
            }
            builder.Meshes.Add(mesh);
            return new IOReadResult { code = IOCode.Ok };
        }
    }

    public class Reducer
    {
        DMesh3 m;

        public Reducer(DMesh3 mesh)
        {
            m = mesh;
        }

        // 反复收缩最短边，去掉退化的三角形
        public void ReduceToTriangleCount(int count)
        {
            // Only squared edge length picks the edge to collapse, and vertex a keeps its old
            // position. In g3, the Reducer ranks collapses by quadric error and moves the kept
            // vertex. This stub also leaves the merged vertex b in V.
            while (m.T.Count > count)
            {
                var (a, b) = m.T.SelectMany(t => new[] { (t[0], t[1]), (t[1], t[2]), (t[2], t[0]) })
                    .OrderBy(e => m.V[e.Item1].Zip(m.V[e.Item2], (p, q) => (p - q) * (p - q)).Sum()).First();
                m.T = m.T.Select(t => t.Select(i => i == b ? a : i).ToArray()).Where(t => t.Distinct().Count() == 3).ToList();
            }
        }
    }
}

/*
 * Reads a target triangle count and N points of three doubles each from the shared memory block
 * "stl_shared", builds a mesh from them, reduces it to the target count and writes the result as
 * text to stl_result.txt in the TEMP directory. The result goes back only through that file.
 */
using g3;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;

namespace JaltaRia
{
    class Program
    {
        public static void Main(string[] args)
        {
            Int32 targetCount = 0;
            Int32 len = 0;
            List<Single> lst = new List<Single>();

            // 4byte 目标三角面数
            // 4byte 数据点个数，N
            // 24N byte 数据
            Int32 capacity = 1024 * 1024 * 100; // 100M

            // CreateOrOpen attaches to the block if another process already made it under this
            // name; otherwise it makes a new block, both counts read zero and the program returns
            // early.
            using (MemoryMappedFile mmf = MemoryMappedFile.CreateOrOpen("stl_shared", capacity, MemoryMappedFileAccess.ReadWrite))
            {
                using (MemoryMappedViewStream stream = mmf.CreateViewStream(0, capacity))
                {
                    using (BinaryReader reader = new BinaryReader(stream, Encoding.Unicode))
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                        targetCount = reader.ReadInt32();
                        len = reader.ReadInt32();
                        // Each point takes three doubles, so N = 4 reads 12 values, 96 bytes after
                        // the 8-byte header. The values are narrowed to Single for the reader.
                        for (int i = 0; i < 3 * len; i++)
                        {
                            lst.Add((Single)reader.ReadDouble());
                        }
                    }
                }
            }
            // A zero or negative value in either header field ends the program without writing the
            // result file.
            if (targetCount < 1 || len < 1)
            {
                return;
            }
            // 读入STL数据
            Single[] data = lst.ToArray();
            ReadOptions options = new ReadOptions();
            options.ReadMaterials = false;
            DMesh3Builder builder = new DMesh3Builder();
            IOReadResult result = new STLReader().Read(data, options, builder);
            if (result.code != IOCode.Ok)
            {
                return;
            }
            DMesh3 mesh = builder.Meshes[0];

            // 减少面数
            Reducer reducer = new Reducer(mesh);
            reducer.ReduceToTriangleCount(targetCount);

            // 写到文件%TEMP%\stl_result.txt
            using (StreamWriter writer = new StreamWriter(new DirectoryInfo(Environment.GetEnvironmentVariable("TEMP")).FullName + "\\stl_result.txt"))
            {
                // The first line is the triangle count. Then come nine lines per triangle: x, y
                // and z of vertices a, b and c in turn.
                writer.WriteLine(mesh.TriangleCount);
                foreach (int tid in mesh.TriangleIndices())
                {
                    Index3i tri = mesh.GetTriangle(tid);
                    Vector3d A = mesh.GetVertex(tri.a);
                    Vector3d B = mesh.GetVertex(tri.b);
                    Vector3d C = mesh.GetVertex(tri.c);
                    writer.WriteLine(A.x);
                    writer.WriteLine(A.y);
                    writer.WriteLine(A.z);
                    writer.WriteLine(B.x);
                    writer.WriteLine(B.y);
                    writer.WriteLine(B.z);
                    writer.WriteLine(C.x);
                    writer.WriteLine(C.y);
                    writer.WriteLine(C.z);
                }
            }
        }
    }
}

// 调用方程序的替身：在同一进程里写好 stl_shared 并运行 JaltaRia
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;

namespace Host
{
    class Host
    {
        static void Main(string[] args)
        {
            double[] points = Console.In.ReadToEnd().Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();
            using (MemoryMappedFile mmf = MemoryMappedFile.CreateNew("stl_shared", 1024 * 1024 * 100))
            {
                using (BinaryWriter writer = new BinaryWriter(mmf.CreateViewStream()))
                {
                    writer.Write(Int32.Parse(args[0]));
                    writer.Write(points.Length / 3);
                    foreach (double d in points)
                    {
                        writer.Write(d);
                    }
                }
                Assembly.Load("JaltaRia").EntryPoint.Invoke(null, new object[] { args });
            }
        }
    }
}

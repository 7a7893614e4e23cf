using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DorneVo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorneVo.Tests
{
    /// <summary>
    /// Reaches Form1's private members, as the tests drive the window's own code.
    /// </summary>
    internal static class TestForm
    {
        public static readonly string SamplePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "sample.dxl");

        public static Form1 OpenSample()
        {
            Form1 form = new Form1();
            form.Call("LoadDxlFile", SamplePath);
            return form;
        }

        public static object Call(this Form1 form, string method, params object[] args)
        {
            return typeof(Form1).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
        }

        public static T Get<T>(this Form1 form, string field)
        {
            return (T)typeof(Form1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        public static TreeNode Node(this Form1 form, string path)
        {
            return form.Get<TreeView>("tvwFolders").Nodes.Find(path.Replace('\\', Path.DirectorySeparatorChar), true)[0];
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dornevo-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}

using System;
using System.Collections.Generic;

using IronPython.Hosting;
using IronPython.Runtime.Types;
using Microsoft.Scripting.Hosting;

using CommandPlugin;

namespace SwitchWindow
{
    /// <summary>
    /// コマンドスクリプトを実行する IronPython エンジン
    /// </summary>
    public static class PythonInvoke
    {
        static ScriptEngine engine;

        public static ScriptEngine Engine
        {
            get { return engine; }
        }

        /// <summary>
        /// Makes the engine once; scripts can then import CommandPlugin.
        /// </summary>
        public static void LoadEngine()
        {
            if (engine == null)
            {
                engine = Python.CreateEngine();
                engine.Runtime.LoadAssembly(typeof(PythonCommand).Assembly);
            }
        }
    }

    /// <summary>
    /// A command script: the class in the file that derives from PythonCommand, made once and
    /// handed run and undo.
    /// </summary>
    public class PythonCommandProxy : ICommand
    {
        PythonCommand command;

        public PythonCommandProxy(string path)
        {
            ScriptEngine engine = PythonInvoke.Engine;
            ScriptScope scope = engine.CreateScope();
            engine.ExecuteFile(path, scope);
            foreach (KeyValuePair<string, object> item in scope.GetItems())
            {
                PythonType type = item.Value as PythonType;
                if (type != null && type.__clrtype__() != typeof(PythonCommand)
                    && typeof(PythonCommand).IsAssignableFrom(type.__clrtype__()))
                {
                    object instance = engine.Operations.CreateInstance(type);
                    command = (PythonCommand)instance;
                    return;
                }
            }
            throw new InvalidOperationException(string.Format("{0} にPythonCommandの派生クラスがありません", path));
        }

        public string run(CommandInfo info, List<string> arg_list)
        {
            return command.run(info, arg_list);
        }

        public bool undo()
        {
            return command.undo();
        }
    }
}

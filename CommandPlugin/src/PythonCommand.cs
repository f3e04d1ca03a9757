/*
 * Abstract ICommand base in which subclasses supply run, and undo returns false unless it is
 * overridden.
 */
using System.Collections.Generic;

namespace CommandPlugin
{
	public abstract class PythonCommand : ICommand
	{
		public abstract string run(CommandInfo info, List<string> arg_list);
		public virtual bool undo()
		{
			return false;
		}
	}
}

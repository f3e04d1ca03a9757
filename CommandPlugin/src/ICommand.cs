using System.Collections.Generic;

namespace CommandPlugin
{
	/// <summary>
	/// A command that the command line can run and, where it can, take back.
	/// </summary>
	public interface ICommand
	{
		string run(CommandInfo info, List<string> arg_list);
		bool undo();
	}
}

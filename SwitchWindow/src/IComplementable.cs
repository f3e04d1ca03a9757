/*
 * Contract for anything that offers completion candidates and per-name help.
 */
using System.Collections.Generic;

namespace SwitchWindow
{
    public interface IComplementable
    {
        List<string> GetCandidate();
        string GetHelp(string input);
    }
}

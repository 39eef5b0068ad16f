/*
 * Supplies usage text from resources for the help screen. It indents argument lines and expands
 * their tabs, and it joins two examples with a blank line.
 */
using System.Text;

using daldaTia.Work.Tools.Properties;

namespace daldaTia.Work.Tools
{
  public class WToolUsage
  {
    public string Description
    {
      get
      {
        return Resources.IDS_TOOL_DESCRIPTION;
      }
    }

    public string Syntax
    {
      get
      {
        return Resources.IDS_TOOL_SYNTAX;
      }
    }

    public string Arguments
    {
      get
      {
        StringBuilder sb = new StringBuilder();

        // Two spaces are inserted before tab expansion, so tab stops are counted including the
        // indent.
        sb.AppendLine(Resources.IDS_TOOL_ARGUMENT_1.Insert(0, string.Empty.PadRight(2, ' ')).ReplaceTab());
        sb.AppendLine(Resources.IDS_TOOL_ARGUMENT_2.Insert(0, string.Empty.PadRight(2, ' ')).ReplaceTab());

        return sb.ToString();
      }
    }

    public string Notes
    {
      get {
        return Resources.IDS_TOOL_NOTES;
      }
    }

    public string Examples
    {
      get
      {
        // Each example ends with a newline from AppendLine, and the extra AppendLine between them
        // leaves one blank line.
        StringBuilder sb = new StringBuilder();

        sb.AppendLine(Resources.IDS_TOOL_EXAMPLE_1);
        sb.AppendLine();
        sb.AppendLine(Resources.IDS_TOOL_EXAMPLE_2);

        return sb.ToString();
      }
    }
  }
}

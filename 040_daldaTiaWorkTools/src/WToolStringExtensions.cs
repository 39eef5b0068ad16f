/*
 * Expands tab characters, and literal backslash-t sequences, into spaces aligned to 8-column
 * stops.
 */
using System;
using System.Linq;
using System.Text;

namespace daldaTia.Work.Tools
{
  public static class WToolStringExtensions
  {
    public static string ReplaceTab(this string input)
    {
      // set tab width to 8
      if (String.IsNullOrEmpty(input))
      {
        return input;
      }

      string[] texts = input.Replace(@"\t", "\t").Split('\t');
      if (texts == null || texts.Length == 1)
      {
        return input;
      }

      StringBuilder sb = new StringBuilder(texts[0]);
      int len = texts[0].Length;
      for (int i = 1; i < texts.Length; i++)
      {
        // Example: after "abc" (len 3) the width is 5, so the next text starts at column 8; at len
        // 8 a full 8 spaces are added.
        int width = 8 - len % 8;
        sb.Append(string.Empty.PadRight(width, ' '));
        len += width;

        sb.Append(texts[i]);
        len += texts[i].Length;
      }
      return sb.ToString();
    }
  }
}

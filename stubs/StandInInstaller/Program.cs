// Stand-in for an installed product's InstallShield setup.exe (the program an Uninstall entry's
// ModifyPath / UninstallString runs), for trying telveTo and imInstallerCleanup without Windows.
// It appends its arguments as one line to a record file, writes the result log a silent setup
// writes (/f2"file": "[ResponseResult]" "ResultCode=n") and exits with the code it is given.
//   -exit N      exit code (default 0)
//   -result N    ResultCode written into the /f2 log (default 0; -1 means reboot required)
//   -record F    record file (default: <this program's name>.args.txt beside it)
using System;
using System.IO;
using System.Reflection;

internal static class Program
{
    private static int Main(string[] args)
    {
        var exe = Assembly.GetExecutingAssembly().Location;
        var record = Path.Combine(Path.GetDirectoryName(exe), Path.GetFileNameWithoutExtension(exe) + ".args.txt");
        int exitCode = 0, result = 0;
        string resultLog = null;
        for (var i = 0; i < args.Length; i++)
        {
            var arg = args[i];
            if (arg == "-exit" && i + 1 < args.Length) exitCode = int.Parse(args[++i]);
            else if (arg == "-result" && i + 1 < args.Length) result = int.Parse(args[++i]);
            else if (arg == "-record" && i + 1 < args.Length) record = args[++i];
            else if (arg.StartsWith("/f2", StringComparison.OrdinalIgnoreCase)) resultLog = arg.Substring(3).Trim('"');
        }

        File.AppendAllText(record, string.Join(" ", args) + Environment.NewLine);
        if (!string.IsNullOrEmpty(resultLog))
        {
            File.WriteAllText(resultLog, "[InstallShield Silent]\r\nVersion=v7.00\r\nFile=Log File\r\n[ResponseResult]\r\nResultCode=" + result + "\r\n");
        }

        return exitCode;
    }
}

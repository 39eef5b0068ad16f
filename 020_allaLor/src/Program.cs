using System.ServiceProcess;

namespace allaLor
{
  static class Program
  {
    static void Main()
    {
      ServiceBase.Run(new Service());
    }
  }
}

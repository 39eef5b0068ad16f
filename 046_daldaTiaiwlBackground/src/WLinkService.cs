using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.Link;
using iwZipHttpServer;

namespace daldaTia.iwlBackground
{
	/// <summary>
	/// Runs the iwl links the local HTTP server passes on through the link handler, each as a task
	/// whose cookie goes back to the caller ("daldaTia.TaskCookie"); the task endpoint then asks
	/// for its state ("daldaTia.TaskStatus", an EIWLResult).
	/// </summary>
	public class WLinkService : ILinkService
	{
		public static Func<ILinkService> CreateInstance { get; set; } = () => new WLinkService();

		private readonly ConcurrentDictionary<string, Task<long>> _tasks = new ConcurrentDictionary<string, Task<long>>();

		/// <summary>
		/// A GET link comes as "daldaTia.iwl", a POST one as the request body ("daldaTia.iwl.Body").
		/// </summary>
		public bool ExecuteLink(EWorkLinkType linkType, IWContextItems context)
		{
			string iwl = context?.ObjectByName(linkType == EWorkLinkType.PostIwl ? "daldaTia.iwl.Body" : "daldaTia.iwl") as string;
			if (string.IsNullOrWhiteSpace(iwl))
			{
				Log.Warn("iwl request rejected, no link");
				return false;
			}

			string cookie = Guid.NewGuid().ToString("N");
			_tasks[cookie] = Task.Run(() => IwlLinkHandler.CreateInstance().Execute(iwl.Trim()));
			context.Add("daldaTia.TaskCookie", cookie);
			return true;
		}

		public bool CheckExecutionStatus(IWContextItems context)
		{
			string cookie = context?.ObjectByName("daldaTia.TaskCookie") as string;
			if (cookie == null || !_tasks.TryGetValue(cookie, out Task<long> task))
			{
				return false;
			}

			EIWLResult result = !task.IsCompleted ? EIWLResult.eIWLResult_Running
				: task.Status == TaskStatus.RanToCompletion && task.Result == 0 ? EIWLResult.eIWLResult_Succeeded : EIWLResult.eIWLResult_Failed;
			context.Add("daldaTia.TaskStatus", (int)result);
			return true;
		}
	}
}

/*
 * Task handles that report completion through a Finished event; ITask<T> does not extend ITask,
 * and its args are typed by T.
 */
namespace TelteZo.App.Shared.Threading.Interfaces
{
	using System;
	using TelteZo.App.Shared.Threading.Events;

	public interface ITask
	{
		event EventHandler<TaskFinishedEventArgs> Finished;
	}

	public interface ITask<T>
	{
		event EventHandler<TaskFinishedEventArgs<T>> Finished;
	}
}

/*
 * Starts actions or functions as ITask or ITask<T>, with overloads that also accept a timeout
 * TimeSpan.
 */
namespace TelteZo.App.Shared.Threading.Factories
{
	using System;
	using TelteZo.App.Shared.Threading.Interfaces;

	public interface ITaskFactory
	{
		ITask StartNew(Action action);
		ITask<T> StartNew<T>(Func<T> func);
		ITask StartNew(Action action, TimeSpan timeOut);
		ITask<T> StartNew<T>(Func<T> func, TimeSpan timeOut);
	}
}

using System;
using System.Threading.Tasks;

namespace SymeZa
{
	/// <summary>
	/// Class TaskConverter.
	/// Converts to <see cref="Task"/>
	/// </summary>
	public static class TaskConverter
	{
		/// <summary>
		/// Converts to task.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <returns>Task.</returns>
		public static Task ToTask(Action action) => Task.Run(action);

		/// <summary>
		/// Converts to task.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="function">The function.</param>
		/// <returns>Task<T>.</returns>
		public static Task<T> ToTask<T>(Func<T> function) => Task.Run(function);

		/// <summary>
		/// Converts to taskasync.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <returns>Task.</returns>
		public static async Task ToTaskAsync(Action action) => await Task.Run(action);

		/// <summary>
		/// Converts to taskasync.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="function">The function.</param>
		/// <returns>Task<T>.</returns>
		public static async Task<T> ToTaskAsync<T>(Func<T> function) => await Task.Run(function);
	} // End Class
} // End Namespace

using System.Collections.Generic;

namespace gs.di {
	/** 
	 * The injector holds a collection of services and clients.
	 * It provides the ability to find one of them.
	 *
	 * @doc:overview
	 */
	public interface IInjector {
		void LoadSingletons();

		/**
		 * Returns a service.
		 */
		T GetService<T>();

		/// <summary>
		/// Restricted to reference types, unlike GetService.
		/// </summary>
		IEnumerable<T> IterateServices<T>() where T : class;

		void Dispose();
	}
}

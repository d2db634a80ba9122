/*
 * Declares a bootstrap runner that raises Completed, and parts that supply a keyed request and
 * accept a result.
 */
using System.Collections.Generic;
using gs.di;
using System;

namespace gs.bootstrap {

	public interface Bootstrap {
		event EventHandler<BootstrapEventArgs> Completed;
		void Bootstrap(IInjector injector);
	}
		
	public interface Bootstrappable {
		String BootstrapKey {get;}
		IDictionary<string, object> BootstrapRequest();
		void Bootstrap(IDictionary<string, object> obj);
	}
}

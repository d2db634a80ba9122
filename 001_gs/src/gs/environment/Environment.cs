/*
 * Declares startup initialisation from a dictionary and three qualifiers for strings, paths and
 * messages.
 */
using System.Collections.Generic;

namespace gs.environment
{
	public interface Environment {
		void Init(IDictionary<string,object> startupInfo);
		IDictionary<string,object> StartupInfo{get;}

		string Qualify(string s);
		string QualifyPath(string path);
		string QualifyMessage(string msg);
	}
}

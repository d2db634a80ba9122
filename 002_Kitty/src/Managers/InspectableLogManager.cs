/*
 * Log manager that records the name of every source logging through it, so the set of logger names
 * seen so far can be inspected through the static Instance, which points at the most recently
 * constructed manager.
 */
using System.Collections.Generic;
using gs;
using gs.configuration;
using gs.debug;
using gs.log;
using gs.oob;
using gs.persist;

namespace Kitty.Managers
{
public class InspectableLogManager: DefaultLogManager
   {
      public static InspectableLogManager Instance { get; private set; }
      public HashSet<string> Sources { get; private set; }

      public InspectableLogManager(Debug dbug,
         Configuration configuration,
         Persistence persistence,
         OOBManager oob) : base(dbug, configuration, persistence, oob)
      {
         Instance = this;
         Sources = new HashSet<string>();
      }

      public override void Log(LogLevel level, string name, string format, params object[] args)
      {
         // The name is recorded before the message is logged; the HashSet ignores repeats.
         Sources.Add(name);
         base.Log(level, name, format, args);
      }
   }
}

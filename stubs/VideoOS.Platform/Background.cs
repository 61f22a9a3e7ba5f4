// Stand-in for the clients' SDK (namespace VideoOS.Platform.Background): a plug-in that runs in
// the background of a client.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Background
{
    public abstract class BackgroundPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract List<EnvironmentType> TargetEnvironments { get; }

        public abstract void Init();
        public abstract void Close();
    }
}

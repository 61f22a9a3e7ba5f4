// Stand-in for the clients' SDK (namespace VideoOS.Platform.Admin): the Management Client's tab
// plug-ins and the properties it keeps for an item.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VideoOS.Platform.Admin
{
    public abstract class TabPlugin
    {
        public abstract Guid AssociatedKind { get; }
        public abstract Guid Id { get; }
        public abstract Image Icon { get; }
        public abstract string Name { get; }

        public abstract void Init();
        public abstract void Close();
        public abstract TabUserControl GenerateUserControl(Item item);
        public abstract bool IsVisible(Item associatedItem);
    }

    public class TabUserControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The Management Client listens to enable its Save.
        /// </summary>
        public event EventHandler ConfigurationChangedByUser;

        public virtual void Init()
        {
        }

        public virtual bool ValidateAndSave()
        {
            return true;
        }

        public virtual void Close()
        {
        }

        protected void FireConfigurationChanged()
        {
            ConfigurationChangedByUser?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A copy of what is stored for one item and plug-in; Save stores it back.
    /// </summary>
    public class AssociatedProperties
    {
        private readonly Action<Dictionary<string, string>> store;

        internal AssociatedProperties(Dictionary<string, string> stored, Action<Dictionary<string, string>> store)
        {
            Properties = stored == null ? new Dictionary<string, string>() : new Dictionary<string, string>(stored);
            this.store = store;
        }

        public Dictionary<string, string> Properties { get; }

        public void Save()
        {
            store(new Dictionary<string, string>(Properties));
        }
    }
}

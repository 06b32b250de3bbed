/*
 * Wraps an Entity Framework ObjectContext around one entity set, EAS_EditableStringSet, which
 * holds EAS_EditableString rows. The three constructors differ only in where the connection comes
 * from, and each one turns lazy loading on.
 */
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.EntityClient;

namespace EditAnyString.EFStorage.Domain
{
    public class EFStorageContainer : ObjectContext
    {
        private ObjectSet<EAS_EditableString> _EAS_EditableStringSet;
    
        /// <summary>
        /// Reads the connection string named EFStorageContainer from the application configuration.
        /// The second argument is the default container name, which the set name below is resolved
        /// against.
        /// </summary>
        public EFStorageContainer()
            : base("name=EFStorageContainer", "EFStorageContainer")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        public EFStorageContainer(string connectionString)
            : base(connectionString, "EFStorageContainer")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        public EFStorageContainer(EntityConnection connection)
            : base(connection, "EFStorageContainer")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public ObjectSet<EAS_EditableString> EAS_EditableStringSet
        {
            get
            {
                if ((_EAS_EditableStringSet == null))
                {
                    _EAS_EditableStringSet = base.CreateObjectSet<EAS_EditableString>("EAS_EditableStringSet");
                }
                return _EAS_EditableStringSet;
            }
        }

        public void AddToEAS_EditableStringSet(EAS_EditableString eAS_EditableString)
        {
            base.AddObject("EAS_EditableStringSet", eAS_EditableString);
        }
    }
}

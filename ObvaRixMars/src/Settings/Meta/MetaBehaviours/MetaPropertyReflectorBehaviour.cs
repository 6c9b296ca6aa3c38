/*
 * Points a property reflector at the MetaData of the MetaManager singleton, fetched anew on each
 * access rather than cached.
 */
namespace ObvaRix.Mars.Settings.Meta.MetaBehaviours
{
    using ObvaRix.Mars.Behaviours.Reflectors;
    using ObvaRix.Mars.Models.Meta;

    public abstract class MetaPropertyReflectorBehaviour<TProperty> :
        BasePropertyReflectorBehaviour<MetaData, TProperty>
    {
        protected override MetaData Data => MetaManager.Instance.MetaData;

        protected MetaManager Manager => MetaManager.Instance;
    }
}

/*
 * Reflects the whole MetaData object, read from the MetaManager singleton on each access, and
 * exposes that manager to subclasses.
 */
namespace ObvaRix.Mars.Settings.Meta.MetaBehaviours
{
    using ObvaRix.Mars.Behaviours.Reflectors;
    using ObvaRix.Mars.Models.Meta;

    public class MetaReflectorBehaviour : BaseDataReflectorBehaviour<MetaData>
    {
        protected override MetaData Data => MetaManager.Instance.MetaData;

        protected MetaManager Manager => MetaManager.Instance;
    }
}

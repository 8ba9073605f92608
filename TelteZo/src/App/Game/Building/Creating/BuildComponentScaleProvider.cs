namespace TelteZo.App.Game.Building.Creating
{
    /// <summary>
    /// Parts keep their prefab's own size whatever the scale of the object they are built under.
    /// </summary>
    public class BuildComponentScaleProvider : IBuildComponentScaleProvider
    {
        private readonly IParentObjectContainer _parentObjectContainer;

        public BuildComponentScaleProvider(IParentObjectContainer parentObjectContainer)
        {
            _parentObjectContainer = parentObjectContainer;
        }

        public float ScaleFactorOfComponents
        {
            get { return 1f / _parentObjectContainer.GetComponentParentObject().transform.lossyScale.x; }
        }
    }
}

using UnityEngine;

namespace TelteZo.UI.Common.BaseTypes
{
    using System;
    using App.Shared.UI;

    /// <summary>
    /// Deprecated. Use <see cref="UIWithBlackBackPanel"/> for UIs that appear on top of everything using a black semitransparent background covering the whole screen.
    /// </summary>
    public abstract class UIBase : MonoBehaviour, IUnityUI
    {
        #region Contructor(s)

        protected UIBase()
        {

        }

        #endregion Constructor(s)

        #region Events

        public event EventHandler Enabled;

        public event EventHandler Disabled;

        #endregion Events

        #region Event Handlers

        /// <summary>
        /// Overrides must call base, or Enabled is never raised.
        /// </summary>
        protected virtual void OnEnable()
        {
            this.Enabled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Overrides must call base, or Disabled is never raised.
        /// </summary>
        protected virtual void OnDisable()
        {
            this.Disabled?.Invoke(this, EventArgs.Empty);
        }

        #endregion Event Handlers

        #region Properties

        public bool IsEnabled
        {
            // False when any parent object is inactive; the component's own enabled flag is
            // ignored.
            get { return this.gameObject.activeInHierarchy; }
        }

        #endregion Properties
   }
}

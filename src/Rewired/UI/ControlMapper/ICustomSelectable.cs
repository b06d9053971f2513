using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rewired.UI.ControlMapper {
    /// <summary>
    /// Specifies the required methods a class must implement if it's from Unity's built-in UI "Selectable" class.
    /// </summary>
	public interface ICustomSelectable : ICancelHandler {

		#region User Settable Properties

		/// <summary>
        /// Sprite for SpriteSwap transition disabled highlighted state.
		/// </summary>
		Sprite disabledHighlightedSprite { get; set; }

		/// <summary>
        /// Color for ColorTint disabled highlighted color.
		/// </summary>
		Color disabledHighlightedColor { get; set; }

		/// <summary>
        /// Trigger for Animation disabled highlighted trigger.
		/// </summary>
		string disabledHighlightedTrigger { get; set; }

		/// <summary>
        /// Automatically sets the Up Navigation of all linked Custom Selectables if true.
		/// </summary>
		bool autoNavUp { get; set; }

		/// <summary>
        /// Automatically sets the Down Navigation of all linked Custom Selectables if true.
		/// </summary>
		bool autoNavDown { get; set; }

		/// <summary>
        /// Automatically sets the Left Navigation of all linked Custom Selectables if true.
		/// </summary>
		bool autoNavLeft { get; set; }

		/// <summary>
        /// Automatically sets the Right Navigation of all linked Custom Selectables if true.
		/// </summary>
		bool autoNavRight { get; set; }

		#endregion

		#region Required Events

		/// <summary>
        /// Cancel event to support cancel action in UI. For use in ICancelHandler interface.
		/// </summary>
		event UnityAction CancelEvent;

		#endregion

	}
}

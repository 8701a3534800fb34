using UnityEngine;	

namespace Lean.Touch
{
	/// <summary>This interface allows you to accept or reject dropped objects from the LeanDroppable component.</summary>
	public interface IDroppable
	{
		/// <summary>
		/// Called with the dropped object and the finger that performed the drop.
		/// </summary>
		void OnDrop(GameObject droppedGameObject, LeanFinger finger);
	}
}

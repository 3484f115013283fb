using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// A special zone of the track (speed strip, jump, fire, iron wall, QTE); it tells the car
	/// that drives in or out.
	/// </summary>
	public class SpecialTriggerBase : MonoBehaviour
	{
		public SpecialType Type;

		public virtual void OnTriggerEnter(Collider other)
		{
			var car = other.GetComponentInParent<CarView>();
			if (car != null)
				car.OnSpecialTrigger(this, SpecialCallback.Enter);
		}

		public virtual void OnTriggerExit(Collider other)
		{
			var car = other.GetComponentInParent<CarView>();
			if (car != null)
				car.OnSpecialTrigger(this, SpecialCallback.Exit);
		}
	}

	/// <summary>
	/// A jump: the car flies to the other end; an airborne jump with a QTE level asks for a
	/// timed tap.
	/// </summary>
	public class TranslateTrigger : SpecialTriggerBase
	{
		public bool Grounded;
		public int QTELevel;

		public TranslateTrigger()
		{
			Type = SpecialType.Translate;
		}
	}
}

/*
 * Drives a UI image's fill amount from a value clamped to 0..1. The overloads take a fraction, a
 * numerator and denominator, or a resource stat's value over its max.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slider : MonoBehaviour {
	[SerializeField][Range(0, 1)]private float _fill;
	public float fill {
		get {
			return _fill;
		}
		private set {
			_fill = value;
			if (_fill > 1) {
				_fill = 1;
			}
			else if (_fill < 0) {
				_fill = 0;
			}

			fill_image.fillAmount = _fill;
		}
	}

	[SerializeField] Image fill_image;

	public virtual void SetFill(float percent) {
		fill = percent;
	}

	public virtual void SetFill(float over, float under) {
		// Example: 30 over 120 fills a quarter; an over larger than under clamps to full.
		fill = over / under;
	}

	public virtual void SetFill(ResourceStat stat) {
		SetFill(stat.value, stat.max);
	}

	protected virtual void OnValidate() {
		// Copies the serialized fill onto the image whenever it is edited in the inspector.
		if (!fill_image) return;
		fill_image.fillAmount = _fill;
	}
}

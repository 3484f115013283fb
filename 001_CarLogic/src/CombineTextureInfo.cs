/*
 * Mutable value type holding a maximum width and height plus a rectangle array. Copies of the
 * struct share that array, since only its reference is stored.
 */
using UnityEngine;

public struct CombineTextureInfo {

	private float _maxWidth;
	private float _maxHeight;
	private Rect[] _rects;

	public CombineTextureInfo (float maxWidth, float maxHeight, Rect[] rects) {
		_maxWidth = maxWidth;
		_maxHeight = maxHeight;
		_rects= rects;
	}

	public float MaxWidth {
		get {
			return _maxWidth;
		}
		set {
			_maxWidth = value;
		}
	}

	public float MaxHeight {
		get {
			return _maxHeight;
		}
		set {
			_maxHeight = value;
		}
	}

	public Rect[] Rects {
		get {
			return _rects;
		}
		set {
			_rects = value;
		}
	}
}

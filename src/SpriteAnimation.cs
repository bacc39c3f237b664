using System;
using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// Plays its frames of sprites through the object's SpriteRenderer, over totalTime seconds a
	/// cycle, looping. Raises StartFrame when frame 0 is shown, KeyFrame when a key frame is shown
	/// and LastFrame when the last frame is shown (a frame skipped by a long step still raises its
	/// events). The first frame is shown at the first Update.
	/// </summary>
	public class SpriteAnimation : MonoBehaviour
	{
		public Sprite[] frames = new Sprite[0];
		/// <summary>
		/// Indexes of the key frames (the hit of an attack).
		/// </summary>
		public int[] keyFrames = new int[0];
		/// <summary>
		/// Seconds one cycle of all the frames takes.
		/// </summary>
		public float totalTime = 1f;

		public event EventHandler StartFrame;
		public event EventHandler KeyFrame;
		public event EventHandler LastFrame;

		private SpriteRenderer _renderer;
		// Play position within the cycle, 0..1, and the frame shown.
		private float _progress;
		private int _frameIndex;
		private bool _isStarted;

		/// <summary>
		/// Size of the first frame around the pivot, in world units.
		/// </summary>
		public Rect sizeRect
		{
			get
			{
				Rect rect;
				Vector2 offset;
				this.getFirstFrameSizeRectAndOffset(out rect, out offset);
				return rect;
			}
		}

		/// <summary>
		/// Centre of the first frame from the pivot, in world units.
		/// </summary>
		public Vector2 pivotOffset
		{
			get
			{
				Rect rect;
				Vector2 offset;
				this.getFirstFrameSizeRectAndOffset(out rect, out offset);
				return offset;
			}
		}

		void Awake()
		{
			this._renderer = GetComponent<SpriteRenderer>();
		}

		void Update()
		{
			if (!this._isStarted)
			{
				this._isStarted = true;
				this.raiseFrameEvents(this._frameIndex);
			}
			else
			{
				int count = this.frames.Length;
				this._progress += Time.deltaTime / this.totalTime;
				// The small margin keeps float sums of deltaTime (0.79999 for 0.8) from showing a frame one step late.
				int target = Mathf.FloorToInt(this._progress * count + 0.0001f);
				while (this._frameIndex < target)
				{
					this._frameIndex++;
					if (this._frameIndex >= count)
					{
						this._frameIndex = 0;
						this._progress -= 1f;
						target -= count;
					}
					this.raiseFrameEvents(this._frameIndex);
				}
			}
			this._renderer.sprite = this.frames[this._frameIndex];
		}

		/// <summary>
		/// Takes over the other animation's play position (the same state turned to a new direction).
		/// </summary>
		public void copyCtrlParamFromSpriteAnimation(SpriteAnimation other)
		{
			this._progress = other._progress;
			this._frameIndex = Mathf.Min(other._frameIndex, this.frames.Length - 1);
			this._isStarted = other._isStarted;
		}

		/// <summary>
		/// Starts the play at the given frame instead of frame 0; its events are raised when it is shown.
		/// </summary>
		public void setForceFrameIndex(int index)
		{
			this._frameIndex = index;
			this._progress = (float)index / this.frames.Length;
			this._isStarted = false;
		}

		/// <summary>
		/// The number of key frames.
		/// </summary>
		public int getKeyCount()
		{
			return this.keyFrames.Length;
		}

		/// <summary>
		/// Seconds left until the next key frame of this cycle is shown (0 when none is left).
		/// nextFrameIndex: the frame after the one shown (the current one before the first show, 0
		/// after the last frame); keyCount: the key frames from there to the end of the cycle.
		/// </summary>
		public float getRemainTimeAndKeyFrameCount(out int nextFrameIndex, out int keyCount)
		{
			int count = this.frames.Length;
			int from = this._isStarted ? this._frameIndex + 1 : this._frameIndex;
			nextFrameIndex = from < count ? from : 0;
			keyCount = 0;
			int nextKey = -1;
			for (int i = from; i < count; i++)
			{
				if (this.isKeyFrame(i))
				{
					if (keyCount == 0)
						nextKey = i;
					keyCount++;
				}
			}
			if (keyCount == 0)
			{
				return 0f;
			}
			return Mathf.Max(0f, ((float)nextKey / count - this._progress) * this.totalTime);
		}

		/// <summary>
		/// Seconds from the start of the cycle to the first key frame (0 without key frames).
		/// </summary>
		public float mathAttackKeyFrameTime()
		{
			if (this.keyFrames.Length == 0)
			{
				return 0f;
			}
			int first = this.keyFrames[0];
			foreach (int key in this.keyFrames)
			{
				if (key < first)
					first = key;
			}
			return (float)first / this.frames.Length * this.totalTime;
		}

		/// <summary>
		/// The sprite's size as a rect around its pivot and the sprite's centre from the pivot, in
		/// world units (pixels over pixelsPerUnit).
		/// </summary>
		public static void getSizeRectAndOffset(Sprite sprite, out Rect sizeRect, out Vector2 offset)
		{
			float ppu = sprite.pixelsPerUnit;
			Rect rect = sprite.rect;
			Vector2 pivot = sprite.pivot;
			sizeRect = new Rect(-pivot.x / ppu, -pivot.y / ppu, rect.width / ppu, rect.height / ppu);
			offset = sizeRect.center;
		}

		private void getFirstFrameSizeRectAndOffset(out Rect rect, out Vector2 offset)
		{
			if (this.frames == null || this.frames.Length == 0)
			{
				rect = new Rect();
				offset = Vector2.zero;
				return;
			}
			getSizeRectAndOffset(this.frames[0], out rect, out offset);
		}

		private bool isKeyFrame(int index)
		{
			return Array.IndexOf(this.keyFrames, index) >= 0;
		}

		private void raiseFrameEvents(int index)
		{
			if (index == 0 && StartFrame != null)
				StartFrame(this, EventArgs.Empty);
			if (this.isKeyFrame(index) && KeyFrame != null)
				KeyFrame(this, EventArgs.Empty);
			if (index == this.frames.Length - 1 && LastFrame != null)
				LastFrame(this, EventArgs.Empty);
		}
	}
}

/*
 * Wraps a host transform component so an object's absolute transform, position and Euler rotation
 * can be read and written, with each write gated by an edit check on an optional game object.
 * Getters return identity or zero when no component is held.
 */
using System;
using Sims3.Math;
using Sims3.RevisionControl;

namespace WorldBuilderCS.WorldHost
{
	public class RCSTransformComponent : IDisposable
	{
		/// <summary>
		/// Optional; when null, the setters write straight through without any edit check.
		/// </summary>
		private RCSGameObject mGameObject = null;
		private Sims3.CSHost.TransformComponent mTransComponent = null;

		public RCSGameObject GameObject
		{
			get
			{
				return mGameObject;
			}
			set
			{
				mGameObject = value;
			}
		}

		public Matrix44 Transform
		{
			get
			{
				if (mTransComponent != null) 
					return mTransComponent.AbsoluteTransform;
				return Matrix44.gIdentity;
			}

			set
			{
				// A failed TryEdit returns before the write, so the value is discarded with no
				// error reported to the caller.
				if (null != mGameObject)
				{
					if (false == mGameObject.TryEdit())
						return;
				}
				if (mTransComponent != null)
					mTransComponent.AbsoluteTransform = value;
			}
		}

		public Vector3 Position
		{
			get
			{
				if (mTransComponent != null)
					return mTransComponent.AbsolutePosition;
				return Vector3.gZero;
			}

			set
			{
				if (null != mGameObject)
				{
					if (false == mGameObject.TryEdit())
						return;
				}
				if (mTransComponent != null)
					mTransComponent.AbsolutePosition = value;
			}
		}

		public Vector3 EulerRotation
		{
			get
			{
				if (mTransComponent != null)
					return mTransComponent.AbsoluteEulerRotation;
				return Vector3.gZero;
			}
			set
			{
				if (null != mGameObject)
				{
					if (false == mGameObject.TryEdit())
						return;
				}
				if (mTransComponent != null)
					mTransComponent.AbsoluteEulerRotation = value;
			}
		}

		public RCSTransformComponent(Sims3.CSHost.TransformComponent transComp)
		{
			mTransComponent = transComp;
		}

		public RCSTransformComponent(Sims3.CSHost.TransformComponent transComp, RCSGameObject gameObj)
		{
			mTransComponent = transComp;
			mGameObject = gameObj;
		}

        public void Dispose()
		{
			// Clearing both fields after disposing makes later getters return identity or zero and
			// setters do nothing.
			if (mTransComponent != null)
				mTransComponent.Dispose();
			mTransComponent = null;

			mGameObject = null;
		}
	}
}

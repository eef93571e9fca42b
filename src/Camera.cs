/*
 * Holds a camera's position and orientation and turns them into view and projection matrices. The
 * constructor sets Up and Left from a profile and derives Heading from them, and the Move methods
 * shift Position along these axes. View looks at Target, or, when IsFPSCamera is set, at the point
 * one Heading ahead of Position. Projection is a fixed 1024 by 768 orthographic box unless
 * ProjectionMode asks for perspective.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Astropong
{
    class Camera
    {
        public bool IsFPSCamera = false;

        public float FieldOfView = MathHelper.ToRadians (45.0f);
        public float AspectRatio = 1.3333334f;
        public float NearPlaneDistance = 0.1f;
        public float FarPlaneDistance = 1000.0f;

        public Vector3 Position = new Vector3(0, 0, 0);
        public Vector3 Target = new Vector3(0, 0, 0);
        public Vector3 Up = new Vector3(0, 0, 0);
        public Vector3 Left = new Vector3(0, 0, 0);
        public Vector3 Heading = new Vector3(0, 0, 0);

        private Vector3 renderTarget = new Vector3(0, 0, 0);

        public CameraProjectionMode ProjectionMode = CameraProjectionMode.Orthographic;

        public Matrix View
        {
            get
            {
                // The look-at point is recomputed on every read, so changes to Position, Target or
                // IsFPSCamera take effect on the next read of View.
                CountRenderTarget ();

                return Matrix.CreateLookAt(Position, renderTarget, this.Up);
            }
        }

        public Matrix Projection
        {
            get 
            {
                if (ProjectionMode == CameraProjectionMode.Orthographic)
                {
                    // The orthographic size is fixed here, so FieldOfView and AspectRatio only
                    // matter in perspective mode.
                    return Matrix.CreateOrthographic (1024f, 768f, NearPlaneDistance, FarPlaneDistance);
                }
                return Matrix.CreatePerspectiveFieldOfView(FieldOfView, AspectRatio, NearPlaneDistance, FarPlaneDistance); 
            }
        }

        public Camera (CameraModelerProfile profile)
        {
            switch (profile)
            {
                case CameraModelerProfile._DIRECTX:
                    Up = new Vector3(0, 1, 0);
                    Left = new Vector3(-1, 0, 0);
                    break;

                case CameraModelerProfile._3DSMAX:
                    Up = new Vector3(0, 0, 1);
                    Left = new Vector3(-1, 0, 0);
                    break;

                default:
                    Up = new Vector3(0, 1, 0);
                    Left = new Vector3(-1, 0, 0);
                    break;
            }

            // Heading is the cross product of Left and Up. For the _DIRECTX and default axes,
            // (-1,0,0)×(0,1,0) gives (0,0,-1). For _3DSMAX, (-1,0,0)×(0,0,1) gives (0,1,0).
            Heading = Vector3.Cross(Left, Up);
            Heading.Normalize();
        }

        private void CountRenderTarget ()
        {
            if (IsFPSCamera)
            {
                renderTarget = Position + Heading;
            }
            else
            {
                renderTarget = Target;
            }
        }

        /// <summary>
        /// With the axes set by the constructor, each move shifts Position by exactly one unit,
        /// because Left and Up are unit vectors and Heading is normalized; Target is left
        /// unchanged.
        /// </summary>
        public void MoveLeft()
        {
            Position += Left;
        }

        public void MoveRight()
        {
            Position -= Left;
        }

        public void MoveUp()
        {
            Position += Up;
        }

        public void MoveDown()
        {
            Position -= Up;
        }
        public void MoveForward()
        {
            Position += Heading;
        }

        public void MoveBack()
        {
            Position -= Heading;
        }
    }
}

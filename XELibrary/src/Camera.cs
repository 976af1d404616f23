using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    /// <summary>
    /// The projection is built at Initialize and whenever Viewport is set. The view and frustum are
    /// rebuilt every Update from position, yaw and pitch.
    /// </summary>
    public class Camera : GameComponent
    {
        #region Fields
        
        protected const float spinRate = 30.0f;
        protected const float moveRate = 30.0f;

        protected int playerIndex;                              // The player which has control of this camera
        /// <summary>
        /// Null means the graphics device's viewport is used for the aspect ratio.
        /// </summary>
        protected Viewport? viewport;
        protected GraphicsDeviceManager graphics;
        protected IInputHandler input;    

        protected Matrix projection;                            // The camera projection matrix
        protected Matrix view;                                  // The camera view matrix
        protected BoundingFrustum boundingFrustrum;             // The camera's bounding frustrum for determining object visibility 

        protected Vector3 cameraReference = new Vector3(0.0f, 0.0f, -1.0f);     // Vector determining the cameras perspective
        protected Vector3 cameraPosition = new Vector3(0.0f, 0.0f, 30.0f);      // Vector determining the cameras position in world space
        protected Vector3 cameraTarget = Vector3.Zero;                          // Vector determining which point in world space the camera is facing
        protected Vector3 cameraUpVector = Vector3.Up;                          // Vector determining which way is up
        protected float cameraYaw;                                              // Angle camera is rotated in y
        protected float cameraPitch;                                            // Angle camera is rotated in x

        protected Vector3 movement = Vector3.Zero;
        #endregion
        #region Initialisation

        public Camera(Game game)
            : base(game)
        {
            // Both services must be registered before this constructor runs. InitialiseCamera
            // dereferences graphics when no viewport was set.
            graphics = (GraphicsDeviceManager)Game.Services.GetService(typeof(IGraphicsDeviceManager));
            input = (IInputHandler)Game.Services.GetService(typeof(IInputHandler));
        }

        public override void Initialize()
        {
            base.Initialize();

            InitialiseCamera(); 
        }

        private void InitialiseCamera()
        {
            float aspectRatio;
            if (viewport.HasValue)
            {
                aspectRatio = viewport.Value.Width / (float)viewport.Value.Height;
            }
            else
            {
                aspectRatio = graphics.GraphicsDevice.Viewport.Width / (float)graphics.GraphicsDevice.Viewport.Height;
            }
            // Field of view 45 degrees, near plane 1, far plane 15000. At 1280x720 the aspect
            // ratio is 1280/720 ≈ 1.778.
            Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, 1.0f, 15000.0f, out projection);

            Matrix.CreateLookAt(ref cameraPosition, ref cameraTarget, ref cameraUpVector, out view);
            // Update keeps the frustum in step with each new view.
            boundingFrustrum = new BoundingFrustum(view * projection);            
        }

        #endregion
        #region Accessor Methods

        /// <summary> This camera's projection matrix </summary>
        public Matrix Projection
        {
            get { return projection; }
        }

        /// <summary> This camera's view matrix </summary>
        public Matrix View
        {
            get { return view; }
        }

        /// <summary> This camera's bounding frustrum</summary>
        public BoundingFrustum BoundingFrustrum
        {
            get { return boundingFrustrum; }
        }

        /// <summary> The Player Index of the player who owns this camera </summary>
        public PlayerIndex PlayerIndex
        {
            // Stored as int. The default 0 maps to PlayerIndex.One.
            get { return (PlayerIndex)playerIndex; }
            set { playerIndex = (int)value; }
        }

        /// <summary> The Camera's position in World Space </summary>
        public Vector3 Position
        {
            get { return cameraPosition; }
            set { cameraPosition = value; }
        }
        
        /// <summary> The direction the Camera is looking in </summary>
        public Vector3 Orientation
        {
            get { return cameraReference; }
            set { cameraReference = value; }
        }

        /// <summary> The point the camera is facing in World Space </summary>
        public Vector3 Target
        {
            get { return cameraTarget; }
            set { cameraTarget = value; }
        }

        public Viewport Viewport
        {
            get 
            {
                // The first read caches the device viewport, so later device changes are not
                // picked up by this property.
                if (!viewport.HasValue)
                {
                    viewport = graphics.GraphicsDevice.Viewport;
                }
                return (Viewport)viewport; 
            }
            set 
            { 
                viewport = value;
                // Setting a viewport rebuilds the projection, view and frustum from the current
                // position and target.
                InitialiseCamera();
            }

        }
        #endregion

        #region Update Method

        public override void Update(GameTime gameTime)
        {
            float elapsedTimeSec = (float)gameTime.ElapsedGameTime.TotalSeconds; // Used for frame rate independent movement            

            // Movement is scaled in place and not cleared here, so unless reassigned it is scaled
            // again next frame. At 60 fps the factor is 30 × 1/60 = 0.5.
            movement *= moveRate * elapsedTimeSec;

            Matrix cameraRotation;
            // Only yaw is used for the movement rotation, so moving never changes height through
            // pitch.
            Matrix.CreateRotationY(MathHelper.ToRadians(cameraYaw), out cameraRotation);

            if (movement != Vector3.Zero)
            {
                Vector3.Transform(ref movement, ref cameraRotation, out movement);
                cameraPosition += movement;
            }

            // Pitch is applied before yaw (XNA row-vector order), so looking up or down happens in
            // the camera's own frame.
            cameraRotation = Matrix.CreateRotationX(MathHelper.ToRadians(cameraPitch)) * cameraRotation;            
           
            Vector3 transformedReference;
            Vector3.Transform(ref cameraReference, ref cameraRotation, out transformedReference);            
            // Target is one unit ahead of the position, because the reference vector (0, 0, -1)
            // has length 1.
            Vector3.Add(ref cameraPosition, ref transformedReference, out cameraTarget);
            Matrix.CreateLookAt(ref cameraPosition, ref cameraTarget, ref cameraUpVector, out view);
            boundingFrustrum.Matrix = view * projection;

            base.Update(gameTime);
        }

        #endregion      
    }


}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    /// <summary>
    /// A textured model in the play plane: where it is and was, how it moves and turns each
    /// update, its collision sphere and the light colours and alpha it is drawn with. Angles are
    /// in degrees.
    /// </summary>
    public class GameObject
    {
        #region Fields
        private float alpha;
        #endregion

        #region Constructor
        public GameObject(Model model, Texture2D texture, float radius)
        {
            this.Model = model;
            this.Texture = texture;
            this.Radius = radius;
            this.Scale = 1.0f;
            this.Alpha = 1.0f;
            this.DiffuseColor = Vector3.One;
        }
        #endregion

        #region Accessor Methods
        public Model Model { get; private set; }
        public Texture2D Texture { get; private set; }

        public Vector3 Location { get; set; }
        public Vector3 PreviousLocation { get; set; }
        /// <summary>
        /// Distance moved per update.
        /// </summary>
        public Vector3 Velocity { get; set; }
        public float Scale { get; set; }
        /// <summary>
        /// Collision radius in world units; Scale does not change it.
        /// </summary>
        public float Radius { get; set; }

        public float Yaw { get; set; }
        public float Pitch { get; set; }
        public float Roll { get; set; }
        /// <summary>
        /// Degrees added to the matching angle on every update.
        /// </summary>
        public float DeltaYaw { get; set; }
        public float DeltaPitch { get; set; }
        public float DeltaRoll { get; set; }

        /// <summary>
        /// Opacity, kept between 0 and 1 whatever it is set to.
        /// </summary>
        public float Alpha
        {
            get { return this.alpha; }
            set { this.alpha = MathHelper.Clamp(value, 0.0f, 1.0f); }
        }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 EmissiveColor { get; set; }

        public BoundingSphere BoundingSphere
        {
            get { return new BoundingSphere(this.Location, this.Radius); }
        }

        /// <summary>
        /// This update's movement: starts one velocity step behind the location and points along
        /// the velocity with unit length, so Position + Direction * distance is a point on the
        /// path. It is built from the velocity rather than PreviousLocation because bullets are
        /// moved without Update and a wrap jumps the location across the playfield.
        /// </summary>
        public Ray MovementRay
        {
            get
            {
                Vector3 direction = this.Velocity;
                if (direction != Vector3.Zero)
                {
                    direction.Normalize();
                }
                return new Ray(this.Location - this.Velocity, direction);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Keeps the current location as the previous one, moves by the velocity and turns by the
        /// deltas.
        /// </summary>
        public void Update()
        {
            this.PreviousLocation = this.Location;
            this.Location += this.Velocity;

            this.Yaw += this.DeltaYaw;
            this.Pitch += this.DeltaPitch;
            this.Roll += this.DeltaRoll;
        }

        /// <summary>
        /// Puts the object back at the origin with no velocity and no turning.
        /// </summary>
        public void ResetMovement()
        {
            this.Location = Vector3.Zero;
            this.PreviousLocation = Vector3.Zero;
            this.Velocity = Vector3.Zero;
            this.DeltaYaw = 0.0f;
            this.DeltaPitch = 0.0f;
            this.DeltaRoll = 0.0f;
        }
        #endregion
    }
}

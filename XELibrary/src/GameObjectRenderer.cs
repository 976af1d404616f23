using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    /// <summary>
    /// Draws a game object's model through the BasicEffects of its mesh parts, with the object's
    /// texture, light colours and alpha. The world matrix is scale, then roll about X, pitch about
    /// Y and yaw about Z (degrees), then the location.
    /// </summary>
    public class GameObjectRenderer : IGameObjectRenderer
    {
        #region Fields
        private Game game;
        private Matrix cameraProjection;
        private Matrix cameraView;
        #endregion

        #region Constructor
        public GameObjectRenderer(Game game)
        {
            this.game = game;
        }
        #endregion

        #region IGameObjectRenderer Members
        public Matrix CameraProjection
        {
            set { this.cameraProjection = value; }
        }

        public Matrix CameraView
        {
            set { this.cameraView = value; }
        }

        public void Render(GameTime gameTime, GameObject gameObject)
        {
            Model model = gameObject.Model;
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            Matrix world = Matrix.CreateScale(gameObject.Scale) *
                Matrix.CreateRotationX(MathHelper.ToRadians(gameObject.Roll)) *
                Matrix.CreateRotationY(MathHelper.ToRadians(gameObject.Pitch)) *
                Matrix.CreateRotationZ(MathHelper.ToRadians(gameObject.Yaw)) *
                Matrix.CreateTranslation(gameObject.Location);

            // A faded object is blended over what is behind it; BasicEffect premultiplies by alpha.
            this.game.GraphicsDevice.BlendState = gameObject.Alpha < 1.0f ? BlendState.AlphaBlend : BlendState.Opaque;

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = boneTransforms[mesh.ParentBone.Index] * world;
                    effect.View = this.cameraView;
                    effect.Projection = this.cameraProjection;
                    effect.EnableDefaultLighting();
                    effect.AmbientLightColor = gameObject.AmbientLightColor;
                    effect.DiffuseColor = gameObject.DiffuseColor;
                    effect.EmissiveColor = gameObject.EmissiveColor;
                    effect.Texture = gameObject.Texture;
                    effect.TextureEnabled = true;
                    effect.Alpha = gameObject.Alpha;
                }
                mesh.Draw();
            }
        }
        #endregion
    }
}

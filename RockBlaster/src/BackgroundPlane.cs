/*
 * Draws one textured quad, such as a backdrop, from four corner positions given in world space.
 * The constructor pairs each corner with a texture corner and fixes the index list. Initialise
 * copies both into GPU buffers and creates the effect, so it must run before Draw, which binds the
 * buffers, sets the camera matrices and draws two triangles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RockBlaster
{
    class BackgroundPlane
    {
        private Texture2D texture;

        /// <summary>
        /// There are four vertices. All vertices touch texture edges.
        /// pos  u  v
        /// 0    0  0
        /// 1    1  0
        /// 2    1  1
        /// 3    0  1
        /// </summary>
        private VertexPositionTexture[] vertices = new VertexPositionTexture[4];

        private short[] vertexIndices;

        private IndexBuffer indexBuffer;
        private VertexBuffer vertexBuffer;
        private BasicEffect effect;

        /// <summary>
        /// planeVertices must hold at least four positions, ordered to match the texture's
        /// top-left, top-right, bottom-right and bottom-left corners, since corner i gets the UV
        /// listed above; extra entries are ignored.
        /// </summary>
        public BackgroundPlane(Texture2D texture, Vector3[] planeVertices)
        {
            this.texture = texture;

            vertices[0] = new VertexPositionTexture(planeVertices[0], new Vector2(0, 0));
            vertices[1] = new VertexPositionTexture(planeVertices[1], new Vector2(1, 0));
            vertices[2] = new VertexPositionTexture(planeVertices[2], new Vector2(1, 1));
            vertices[3] = new VertexPositionTexture(planeVertices[3], new Vector2(0, 1));

            // The two triangles are (0,2,3) and (2,0,1), sharing the 0–2 diagonal with the same
            // winding; reordering these indices can flip one triangle so that it gets culled.
            vertexIndices = new short[] { 0, 2, 3, 2, 0, 1 };
        }

        public void Initialise(GraphicsDevice graphicsDevice)
        {
            // Size is in indices, each a 16-bit value.
            indexBuffer = new IndexBuffer(graphicsDevice, IndexElementSize.SixteenBits, vertexIndices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData<short>(vertexIndices);

            vertexBuffer = new VertexBuffer(graphicsDevice, VertexPositionTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
            vertexBuffer.SetData<VertexPositionTexture>(vertices);

            effect = new BasicEffect(graphicsDevice);
        }

        public void Draw(GraphicsDevice graphicsDevice, Matrix view, Matrix projection)
        {
            // Prep all the buffers.
            graphicsDevice.Indices = indexBuffer;
            graphicsDevice.SetVertexBuffer(vertexBuffer);

            // Prep the effect.
            effect.World = Matrix.Identity;
            effect.View = view;
            effect.Projection = projection;
            effect.TextureEnabled = true;
            effect.Texture = texture;

            // Draw the quad.
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Six indices, starting at index 0, reference the four vertices and form two
                // triangles.
                graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                        0,
                        0,
                        vertices.Length,
                        0,
                        2);
            }
        }
    }
}

/*
 * Keeps models and textures in two string-keyed dictionaries and registers itself in the game's
 * service container as IAssetHandler. Registration happens in the constructor, but the
 * dictionaries exist only after Initialize runs, so adding or fetching before that fails.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    public sealed class AssetHandler : GameComponent, IAssetHandler
    {
        #region Fields
        private Dictionary<string, Model> models;
        private Dictionary<string, Texture2D> textures;   
        #endregion
        #region Constructors

        public AssetHandler(Game game) : base(game)
        {
            game.Services.AddService(typeof (IAssetHandler), this);
        }
        #endregion

        #region Interface Methods
         public override void Initialize()
        {
            models = new Dictionary<string, Model>();
            textures = new Dictionary<string, Texture2D>();
        }

        public void AddModelAsset(string modelKey, Model model)
        {
            // Dictionary.Add throws on a key that is already stored, so each key can be added only
            // once.
            models.Add(modelKey, model);
        }

        public Model GetModelAsset(string modelKey)
        {
            // An unknown key throws KeyNotFoundException instead of returning null.
            return models[modelKey];
        }

        public void AddTextureAsset(string textureKey, Texture2D texture)
        {
            textures.Add(textureKey, texture);
        }

        public Texture2D GetTextureAsset(string textureKey)
        {
            return textures[textureKey];
        }

        #endregion
    }
}

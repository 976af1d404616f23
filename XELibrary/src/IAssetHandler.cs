#region Using Statements

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

#endregion

namespace XELibrary
{
  /// <summary>
  /// Stores models and textures by string key so loaded content can be shared.
  /// </summary>
  public interface IAssetHandler
  {
    //Method for Adding, changing or replacing 3D Models..
    void AddModelAsset(string modelKey, Model model);

    //Method for Returning / Getting a 3D model asset..
    Model GetModelAsset(string modelKey);


    //Method for Adding / Updating or Replacing 2D sprite Textures..
    void AddTextureAsset(string textureKey, Texture2D texture);

    //Method for returning / Getting a 2D sprite texture asset..
    Texture2D GetTextureAsset(string textureKey);
  }
}

/*
 * Builds a colour-coded minimap texture from the tile grid and a lower-resolution fog-of-war
 * texture, and shows both on this object's renderer material. Initialize must run first, because
 * the other methods use the material and game controller it caches. CreateMinimap fills both
 * textures once per map. UpdateMinimap is then called with the player position to pan the
 * material's UVs around the player and, when asked, to stamp the fog shape into the fog texture
 * through a render texture. ResetTexFoW4newDungeon swaps in textures the caller has already built
 * for another dungeon.
 */
using UnityEngine;
using System.Diagnostics;

public class MinimapControl : MonoBehaviour
{
    private RenderTexture rTexFoW;
    /// <summary>
    /// Map units per fog-of-war pixel on each axis. The fog texture and render texture sizes are
    /// the map size divided by this with integer division, and the player position is divided by it
    /// when stamping.
    /// </summary>
    public  int        scaleFoW = 32;
    public  Texture2D  texFoW;
    public  Texture2D  FoWShape;
    public  Material   blitMat;
    private Material   minimapMat;
    /// <summary>
    /// Width and height, in map pixels, of the window shown around the player; UpdateMinimap
    /// divides it by the texture size to get the UV tiling.
    /// </summary>
    public  float      minimapScale = 300f;
    public  Texture2D  texMinimap;
    public  Texture2D  texMinimapHUB;
    public  Texture2D  texMinimapHUBArcade;
    public  Color      colorEntry     = new Color(0.27f, 0.75f, 0.3f);
    public  Color      colorExit      = new Color(0.26f, 0.78f, 0.19f);
    public  Color      colorExitHUB   = new Color(0.26f, 0.78f, 0.19f);
    public  Color      colorWall      = new Color(1f, 0.5f, 0f);
    public  Color      colorObstacle  = new Color(0.5f, 0.25f, 0f);
    public  Color      colorEmpty     = new Color(0.2f, 0.1f, 0f);
    public  Color      colorHellgate  = new Color(0.97f, 0.17f, 0.13f);
    public  Color      colorCheckpoint= new Color(0.83f, 0.22f, 0.97f);
    public  Color      colorQuest     = new Color(0.97f, 0.93f, 0.22f);
    public  Color      colorShrine    = new Color(0.97f, 0.93f, 0.22f);

    private Game_Control gameControl;

    private Vector2 tiling;
    private Vector2 offset;
    private Vector2 blitTiling;
    private Vector2 blitOffset;

    public void Initialize()
    {
        // Renderer.material returns this renderer's own material instance, so the texture, scale
        // and offset changes made later affect only this minimap.
        minimapMat = GetComponent<Renderer>().material;
        gameControl = InstanceFinder.Find<Game_Control>();
        FoWShape.wrapMode = TextureWrapMode.Clamp;
    }

    public void EnableRenderer(bool enable)
    {
        // In hub levels a request to show the minimap is ignored, while a request to hide it
        // always goes through.
        if(enable == true && gameControl.dungeon.type == eLevelType.hub)
        {
            return;
        }
        GetComponent<Renderer>().enabled = enable;
    }

    public void CreateMinimap(Vector2Int mapRange, TileClass[,] tileMap)
    {
        //Fog Of War texture
        texFoW = new Texture2D(mapRange.x / scaleFoW, mapRange.y / scaleFoW, TextureFormat.RGB24, false);
        texFoW.name = "texFoW";
        // The render texture matches the fog texture size and is cleared to black. For example, a
        // 640 by 480 map with scaleFoW 32 gives 20 by 15 for both, and each fog pixel covers a 32
        // by 32 block.
        rTexFoW = new RenderTexture(texFoW.width, texFoW.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        Graphics.Blit(Texture2D.blackTexture, rTexFoW);
        //pixels32 are faster
        Color32[] clearTexture = new Color32[texFoW.width * texFoW.height];
        Color32 fillColor32 = Color.black;
        // The fog texture starts all black; the Apply at the end of the method uploads it.
        for (int i = 0; i < clearTexture.Length; i++)
        {
            clearTexture[i] = fillColor32;
        }
        texFoW.SetPixels32(clearTexture);

        // UpdateMinimap gives _FoWTex the same tiling and offset as the main texture, so the fog
        // and the map stay aligned even though their resolutions differ.
        minimapMat.SetTexture("_FoWTex", texFoW);

        //minimap
        texMinimap = new Texture2D(mapRange.x, mapRange.y, TextureFormat.RGB24, false);
        texMinimap.name = "minimap";
        // There is one minimap pixel per map unit, so tileMap must be at least mapRange.x by
        // mapRange.y.
        minimapMat.mainTexture = texMinimap;

        //pixels in minimap
        int width = texMinimap.width;
        int height = texMinimap.height;
        Color32[] tilesColors32 = new Color32[width * height];
        Color32 clearColor32 = Color.black;
        // Pixels start black, and any tile whose types match none of the cases below stays black.
        for (int i = 0; i < tilesColors32.Length; i++)
        {
            tilesColors32[i] = clearColor32;
        }

        //fill with colors

        Color32 entryColor32       = colorEntry;
        Color32 exitColor32        = colorExit;
        Color32 exitHubColor32     = colorExitHUB;
        Color32 hellgateColor32    = colorHellgate;
        Color32 checkpointColor32  = colorCheckpoint;
        Color32 questColor32       = colorQuest;
        Color32 shrineColor32      = colorShrine;

        Color32 wallColor32        = colorWall;
        Color32 obstacleColor32    = colorObstacle;
        Color32 emptyColor32       = colorEmpty;

        // Pixels are stored row by row at y * width + x, with row 0 at the bottom of the texture
        // as SetPixels32 expects.
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // The one-pixel frame around the map is skipped and stays black.
                if (x == 0        || 
                    x == width-1  ||
                    y == 0        ||
                    y == height-1)
                    continue;

                // A special minimap type wins over the tile type: each case sets the pixel and
                // continue jumps to the next x, so the second switch runs only for tiles with no
                // special type.
                switch (tileMap[x, y].minimapType)
                {
                    case eMinimapType.entry:
                        tilesColors32[y * width + x] = entryColor32;
                        continue;
                    case eMinimapType.exit:
                        tilesColors32[y * width + x] = exitColor32;
                        continue;
                    case eMinimapType.exitHub:
                        tilesColors32[y * width + x] = exitHubColor32;
                        continue;
                    case eMinimapType.hellgate:
                        tilesColors32[y * width + x] = hellgateColor32;
                        continue;
                    case eMinimapType.checkpoint:
                        tilesColors32[y * width + x] = checkpointColor32;
                        continue;
                    case eMinimapType.quest:
                        tilesColors32[y * width + x] = questColor32;
                        continue;
                    case eMinimapType.shrine:
                        tilesColors32[y * width + x] = shrineColor32;
                        continue;
                }

                switch (tileMap[x, y].type)
                {
                    case eTileType.wall:
                        tilesColors32[y * width + x] = wallColor32;
                        break;
                    case eTileType.obstacle:
                        tilesColors32[y * width + x] = obstacleColor32;
                        break;
                    case eTileType.empty:
                        tilesColors32[y * width + x] = emptyColor32;
                        break;
                }
            }
        }

        texMinimap.SetPixels32(tilesColors32);
        texMinimap.wrapMode = TextureWrapMode.Clamp;
        // Changes made by SetPixels32 are not seen by the material until Apply uploads them.
        texMinimap.Apply();

        rTexFoW.wrapMode = TextureWrapMode.Clamp;
        texFoW.wrapMode = TextureWrapMode.Clamp;
        texFoW.Apply();

    }

    public void UpdateMinimap(Vector2 playerPos, bool drawFog = false)
    {
        //determinar UV en el minimap
        tiling = new Vector2(minimapScale / minimapMat.mainTexture.width, minimapScale / minimapMat.mainTexture.height);
        offset = new Vector2(playerPos.x / minimapMat.mainTexture.width - 0.5f * tiling.x, playerPos.y / minimapMat.mainTexture.height - 0.5f * tiling.y);

        minimapMat.mainTextureScale = tiling;
        minimapMat.mainTextureOffset = offset;

        minimapMat.SetTextureScale("_FoWTex", tiling);
        minimapMat.SetTextureOffset("_FoWTex", offset);

        // Without drawFog only the view is moved, and the fog texture stays as it is.
        if(drawFog == false)
        {
            return;
        }

        // Drawing targets the active render texture, so rTexFoW is made active first and reset to
        // null at the end.
        RenderTexture.active = rTexFoW;
        GL.PushMatrix();
        // This pixel matrix puts y = 0 at the top, so the player's y is flipped as rTexFoW.height
        // minus the scaled position.
        GL.LoadPixelMatrix(0, rTexFoW.width, rTexFoW.height, 0);
        //drawPrevTexFow
        Graphics.DrawTexture(new Rect(0, 0, rTexFoW.width, rTexFoW.height), texFoW, blitMat);
        Graphics.DrawTexture(new Rect(playerPos.x / scaleFoW - FoWShape.width / 2, rTexFoW.height - playerPos.y / scaleFoW - FoWShape.height / 2, FoWShape.width, FoWShape.height), FoWShape, blitMat);
        GL.PopMatrix();
        // ReadPixels copies the active render texture back into texFoW, and Apply uploads it so
        // the material shows the new fog.
        texFoW.ReadPixels(new Rect(0, 0, rTexFoW.width, rTexFoW.height), 0, 0);
        texFoW.Apply();

        RenderTexture.active = null;
    }

    public void ResetTexFoW4newDungeon(Vector2Int mapRange ,Texture2D newMinimap, Texture2D newFoWTex)
    {
        //Fog Of War texture
        rTexFoW.Release();
        rTexFoW = new RenderTexture(mapRange.x / scaleFoW, mapRange.y / scaleFoW, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);

        texMinimap = newMinimap;
        texFoW = newFoWTex;

        GetComponent<Renderer>().material.mainTexture = texMinimap;
        GetComponent<Renderer>().material.SetTexture("_FoWTex", texFoW);
    }


    /// <summary>
    /// Conditional drops calls to this method wherever UNITY_EDITOR is not defined. The method
    /// writes the current minimap as a PNG under the project's data path.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    void SaveMinimap()
    {
        byte[] bytes = texMinimap.EncodeToPNG();
        System.IO.File.WriteAllBytes(Application.dataPath + "/Resources/Game/Blueprints/examples/Blueprint.png", bytes);
    }
}

/*
 * Shows the quit icon centered on screen and quits the application one second after it is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Exit : EpicMightMonoBehaviour
{
    void OnGUI() {
        // Nothing is drawn until Start has built rect and scaleMatrix.
        if (!ready) return;
        GUI.matrix = scaleMatrix;
        GUI.DrawTexture(rect, texture, ScaleMode.ScaleToFit);
    }

    private void quit() {
        Debug.Log("Quit.");
        Application.Quit();
    }

    void testDownload() {
        List<AssetTable.AssetRecord> list = new List<AssetTable.AssetRecord>();
        list.Add(new AssetTable.AssetRecord(0, "Atlases800", 2460714628, 4340769));
        list.Add(new AssetTable.AssetRecord(1, "Heroes", 204372343, 11941953));
        ResourceLoading.downloadAssetBundles(list);
    }

    private Texture2D texture;
    private Rect rect;
    private Matrix4x4 scaleMatrix;

    IEnumerator Start() {
        // Waits at least one frame, then until the texture loaded in Awake is available.
        do yield return null; while (texture == null);

        rect = new Rect(0, 0, texture.width, texture.height);
        float scale = ScreenTools.getTextureScaleToNearest(texture.width, texture.height, Screen.width, Screen.height);
        // Translates so the scaled texture is centered: on 800x600 with a 400x200 texture at scale
        // 1 the offset is (200, 200). Screen sizes are halved with integer division.
        scaleMatrix = Matrix4x4.TRS(
            new Vector3(
            Screen.width / 2 - (texture.width * scale) / 2, 
            Screen.height / 2 - (texture.height * scale) / 2, 0),
            Quaternion.identity, 
            new Vector3(scale, scale, 1));
        Invoke("quit", 1);
        ready = true;
    }

    void Awake() {
        ready = false;
        texture = Resources.Load<Texture2D>("Textures/icons/800/a5_icon_quit");
    }

}

/*
 * Carries a list of missing asset bundles across a scene load: create instantiates the prefab
 * under a fixed name and stores the list, DontDestroyOnLoad keeps it alive, and find locates it by
 * that name in the next scene.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MissingAssetBundles : EpicMightMonoBehaviour {

    private const String objectName = "MissingAssetBundles";

    public List<AssetTable.AssetRecord> list;

    void Start() {
        ready = true;
    }

    void Awake() {
        ready = false;
        DontDestroyOnLoad(this);
    }

    public static void create(List<AssetTable.AssetRecord> list) {
        GameObject go = (GameObject) Instantiate(Resources.Load("Prefabs/MissingAssetBundles"));
        go.name = objectName;
        MissingAssetBundles mab = go.GetComponent<MissingAssetBundles>();
        mab.list = list;
    }

    public static MissingAssetBundles find() {
        return find<MissingAssetBundles>(objectName);
    }
}

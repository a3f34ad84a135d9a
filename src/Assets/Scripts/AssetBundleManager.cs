/*
 * Builds local and remote file paths for platform asset bundles, works out which cached bundles
 * must be fetched again, and loads bundles into Unity objects. The static constructor fixes the
 * Android suffixes and creates the cache folders under persistentDataPath before any member is
 * used, so every path helper relies on it. Names listed in hvAssets take the alternate
 * ".unity3dwi" suffix. After such a bundle is loaded, its material textures are replaced by image
 * files from the textures folder, following the material-to-file tables at the end. Texture
 * replacement runs as nested coroutines: setTexturesToMaterials drives getMaterialTextures, which
 * drives the texture loader and returns its map through a callback.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public static class AssetBundleManager
{
    public const char ASSETS_SEPARATOR = ';';
    public const string ASSET_BUNDLE_EXTENSION = ".unity3d";
    public const string ASSET_BUNDLE_EXTENSION1 = ".unity3dwi";
    public const string INFO_FILE_EXTENSION = ".info";
    public const string zipFileExtension = ".zip";
    public const string crcFileExtension = ".crc";
    public const string ASSEMBLING = "002";
    public const string AUDIO_ASSET_BUNDLE_NAME = "Audio";
    public const string EFFECTS_ASSET_BUNDLE_NAME = "Effects";
    public const string AUDIO_SYS_ASSET_BUNDLE_NAME = "AudioSys";
    public const string BACKGROUNDS_ASSET_BUNDLE_NAME = "Backgrounds";
    /// <summary>
    /// isImage searches this string as one block, so an extension such as ".jpg" matches because it
    /// occurs somewhere in the text; the search is case-sensitive, so ".PNG" does not match.
    /// </summary>
    public const string TEXTURE_EXTENTIONS = ".png.jpg.jpeg.bmp.psd.tiff.iff.pict.gif";
    /// <summary>
    /// Only the member name matters in this class: the constructor turns Android into the text
    /// "Android", which becomes part of every bundle suffix and of the remote URL path.
    /// </summary>
    public enum BuildTarget : int
    {
        WebPlayer = 6,
        WebPlayerStreamed = 7,
        StandaloneOSXIntel = 4,
        StandaloneOSXIntel64 = 27,
        StandaloneOSXUniversal = 2,
        StandaloneWindows = 5,
        iPhone = 9,
        PS3 = 10,
        XBOX360 = 11,
        Android = 13,
        Wii = 8,
        StandaloneGLESEmu = 14,
        NaCl = 16,
        StandaloneLinux = 17,
        StandaloneLinux64 = 24,
        StandaloneLinuxUniversal = 25,
        FlashPlayer = 18,
        StandaloneWindows64 = 19,
        MetroPlayer = 21,
        WP8Player = 26,
        BB10 = 28,
        Tizen = 29,
    }
    /// <summary>
    /// Set once by the static constructor and shared by the suffixes and getURLPrefix, so local and
    /// remote names always carry the same platform segment.
    /// </summary>
    public static readonly string targetPlatform;
    public static readonly string assetBundleSuffix;
    public static readonly string assetBundleSuffix1;
    public static readonly string tmpDownloadFolder;
    public static readonly string assetBundlesFolder;
    public static readonly string assetBundlesTexturesFolder;
    public static readonly string assetBudlesInfoFileName;
    public static readonly string fileProtocol;
    /// <summary>
    /// Mirror hosts chosen by index in getURLPrefix(int); each entry holds host, port and base path
    /// without a scheme or trailing slash.
    /// </summary>
    public static readonly string[] hosts = { "rs1.gameres.example:8088/res", "rs2.gameres.example:8088/res" };
    /// <summary>
    /// Bundle names that use the ".unity3dwi" suffix and take their textures from separate image
    /// files; isHvAsset compares against these names exactly and is case-sensitive, and
    /// getMaterialTextureArray has a table for each of them.
    /// </summary>
    public static readonly string [] hvAssets = { "Agrimony", "Bulldog", "DarkMain", "Dracula",      "Galem",    "Goblins", "Gopnik",      "Heroes", "HeroesWomen", "KnightMain", "MechanicMan", "Mushroom", "Narcomaniac", "NinjaMain", "Pig",      "Sectarian", "Scarecrow", "Specter", "WolfMain", "Zombie", "QuestGiverDrunkard", "QuestGiverMerchant", "QuestGiverWarrior", "QuestGiverWoman", 
        "Armory", "Ashes", "Canyon", "Castle", "Catacombs", "Cave", "Cemetery", "Cottage1", "Cottage2", "Crossroads", "DeadCity", "Forest", "Grot", "InsideTheCastle", "School", "Sewerage", "Steading1", "Steading2", "Steading3", "Storage", "Swamp", "Town1", "Town2", "Town3", "Weapons" };
    #region helpers
    /// <summary>
    /// Runs once before the first use of any static member. It derives every path from
    /// Application.persistentDataPath and creates the three folders, so later writes into them do
    /// not fail for a missing directory. CreateDirectory does nothing when the folder already
    /// exists.
    /// </summary>
    static AssetBundleManager()
    {
        targetPlatform = BuildTarget.Android.ToString();
        // With targetPlatform "Android" this gives ".Android.unity3d", and the next line gives
        // ".Android.unity3dwi".
        assetBundleSuffix = '.' + targetPlatform + ASSET_BUNDLE_EXTENSION;
        assetBundleSuffix1 = '.' + targetPlatform + ASSET_BUNDLE_EXTENSION1;
        tmpDownloadFolder = Application.persistentDataPath + "/dtmp";
        assetBundlesFolder = Application.persistentDataPath + "/abc";
        assetBundlesTexturesFolder = assetBundlesFolder + "/texs";
        // The info file sits inside the bundle folder and is read by getMissing to compare stored
        // CRCs.
        assetBudlesInfoFileName = assetBundlesFolder + "/ab.info";
        Directory.CreateDirectory(tmpDownloadFolder);
        Directory.CreateDirectory(assetBundlesFolder);
        Directory.CreateDirectory(assetBundlesTexturesFolder);
        // Computed after the folders exist; the result depends only on the running platform.
        fileProtocol = getFileProtocol();
    }
    /// <summary>
    /// An index outside hosts quietly falls back to the first host. For example, index 5 or -1 both
    /// use hosts[0], so callers can cycle through mirrors without checking bounds.
    /// </summary>
    public static string getURLPrefix(int index)
    {
        if (index < 0 || index >= hosts.Length)
            index = 0;
        return getURLPrefix(hosts[index]);
    }
    public static string getURLPrefix(string host)
    {
        return "http://" + host + '/' + ASSEMBLING + '/' + targetPlatform + '/';
    }
    /// <summary>
    /// Each name builder comes in three forms: a dispatcher taking isHvAsset, a plain form using
    /// ".unity3d" and a "1" form using ".unity3dwi". For "Audio" the plain form gives
    /// "Audio.Android.unity3d".
    /// </summary>
    public static string getAssetBundleFileName(string prefix, bool isHvAsset)
    {
        return isHvAsset ? getAssetBundleFileName1(prefix) : getAssetBundleFileName(prefix);
    }
    public static string getAssetBundleFileName(string prefix)
    {
        return prefix + assetBundleSuffix;
    }public static string getAssetBundleFileName1(string prefix)
    {
        return prefix + assetBundleSuffix1;
    }
    /// <summary>
    /// Full local path inside the bundle folder, for example persistentDataPath +
    /// "/abc/Audio.Android.unity3d"; getMissing and create read bundles from this location.
    /// </summary>
    public static string getFullAssetBundleName(string prefix, bool isHvAsset)
    {
        return isHvAsset ? getFullAssetBundleName1(prefix) : getFullAssetBundleName(prefix);
    }
    public static string getFullAssetBundleName(string prefix)
    {
        return assetBundlesFolder + '/' + getAssetBundleFileName(prefix);
    }public static string getFullAssetBundleName1(string prefix)
    {
        return assetBundlesFolder + '/' + getAssetBundleFileName1(prefix);
    }
    /// <summary>
    /// The downloaded archive name is the bundle file name plus ".zip", for example
    /// "Audio.Android.unity3d.zip".
    /// </summary>
    public static string getZipAssetBundleFileName(string prefix, bool isHvAsset)
    {
        return isHvAsset ? getZipAssetBundleFileName1(prefix) : getZipAssetBundleFileName(prefix);
    }
    public static string getZipAssetBundleFileName(string prefix)
    {
        return getAssetBundleFileName(prefix) + zipFileExtension;
    }public static string getZipAssetBundleFileName1(string prefix)
    {
        return getAssetBundleFileName1(prefix) + zipFileExtension;
    }
    /// <summary>
    /// The temporary download location, for example persistentDataPath +
    /// "/dtmp/Audio.Android.unity3d.zip"; it is separate from the bundle folder.
    /// </summary>
    public static string getLocalDownloadFileName(string prefix, bool isHvAsset)
    {
        return isHvAsset ? getLocalDownloadFileName1(prefix) : getLocalDownloadFileName(prefix);
    }
    public static string getLocalDownloadFileName(string prefix)
    {
        return tmpDownloadFolder + '/' + getZipAssetBundleFileName(prefix);
    }public static string getLocalDownloadFileName1(string prefix)
    {
        return tmpDownloadFolder + '/' + getZipAssetBundleFileName1(prefix);
    }
    public static string getRemoteFileName(string http, string prefix, bool isHvAsset)
    {
        return isHvAsset ? getRemoteFileName1(http, prefix) : getRemoteFileName(http, prefix);
    }
    public static string getRemoteFileName(string http, string prefix)
    {
        return http + getZipAssetBundleFileName(prefix);
    }
    public static string getRemoteFileName1(string http, string prefix)
    {
        return http + getZipAssetBundleFileName1(prefix);
    }
    /// <summary>
    /// Returns the records whose local bundle must be fetched. A record is kept when its bundle
    /// file is absent, when the info file has no value for its Name, or when the stored number
    /// differs from its CRC. With no info file at all, the same source list instance is returned,
    /// meaning everything is treated as missing. uint.Parse throws on a stored value that is not an
    /// unsigned integer.
    /// </summary>
    public static List<AssetTable.AssetRecord> getMissing(List<AssetTable.AssetRecord> source)
    {
        if (!File.Exists(assetBudlesInfoFileName))
            return source;
        IniFile ini = new IniFile();
        ini.load(assetBudlesInfoFileName);
        // 77 is only the initial capacity; the list grows as needed.
        List<AssetTable.AssetRecord> result = new List<AssetTable.AssetRecord>(77);
        foreach (AssetTable.AssetRecord ar in source)
        { 
            // The path depends on isHvAsset, so an hv bundle is looked for under its ".unity3dwi"
            // name, not under ".unity3d".
            string fn = getFullAssetBundleName(ar.Name, isHvAsset(ar.Name));
            if (!File.Exists(fn))
            {
                result.Add(ar);
                continue;
            }
            // Values are looked up by record name with a null section passed to IniFile.
            string s = ini.getValue(null, ar.Name);
            if (string.IsNullOrEmpty(s))
            {
                result.Add(ar);
                continue;
            }
            uint crc = uint.Parse(s);
            if (crc != ar.CRC)
                result.Add(ar);
        }
        return result;
    }
    /// <summary>
    /// Opens the bundle from the local cache path for the given suffix kind; the caller owns the
    /// returned bundle and must unload it.
    /// </summary>
    public static AssetBundle create(string assetBundleName, bool isHvAsset)
    {
        Debug.Log(string.Format("Create Asset Bundle {0}, isHvAsset={1}", assetBundleName, isHvAsset));
        return AssetBundle.CreateFromFile(getFullAssetBundleName(assetBundleName, isHvAsset));
    }
    /// <summary>
    /// Always uses the plain ".unity3d" name, so it suits only bundles that are not in hvAssets.
    /// </summary>
    public static AssetBundle create(string assetBundleName)
    {
        return AssetBundle.CreateFromFile(getFullAssetBundleName(assetBundleName));
    }
    /// <summary>
    /// Loads the GameObject named "Audio" from the Audio bundle and instantiates it. The instance
    /// is renamed to drop the "(Clone)" suffix that Instantiate appends, so lookups by name work.
    /// Unload(false) then frees the bundle but keeps the loaded assets, so the instance stays
    /// valid. The order matters: load and instantiate come before the unload.
    /// </summary>
    public static GameObject createAudio()
    {
        AssetBundle assetBundle = create(AUDIO_ASSET_BUNDLE_NAME);
        string assetName = AUDIO_ASSET_BUNDLE_NAME;
        UnityEngine.Object o = assetBundle.Load(assetName, typeof(GameObject));
        GameObject go = (GameObject)GameObject.Instantiate(o);
        go.name = assetName;
        assetBundle.Unload(false);
        return go;
    }
    /// <summary>
    /// Coroutine that creates the persistent Weapons object once. If an object named "Weapons"
    /// already exists, it stops at once, so repeated calls do not duplicate it. Because "Weapons"
    /// is in hvAssets, material textures are replaced before the prefab is instantiated, and the
    /// instance therefore shows the external images.
    /// </summary>
    public static IEnumerator createWeapons()
    {
        string nm = "Weapons";
        if (GameObject.Find(nm) != null)
            yield break;
        bool isHvAsset = AssetBundleManager.isHvAsset(nm);
        AssetBundle assetBundle = create(nm, isHvAsset);
        if (isHvAsset)
        {
            // Nested coroutines are driven by hand with MoveNext and by passing on Current, so the
            // outer coroutine waits for each step of the inner one.
            var en = setTexturesToMaterials(nm, assetBundle);
            while (en.MoveNext()) yield return en.Current;
        }
        var req = assetBundle.LoadAsync(nm, typeof(GameObject));
        // The asynchronous load is polled once per frame until it finishes, instead of blocking a
        // single frame.
        while (!req.isDone)
        {
            yield return null;
        }
        GameObject go = (GameObject)GameObject.Instantiate(req.asset);
        go.name = nm;
        // Keeps the object across scene loads; the name set above is what the Find check at the
        // top relies on.
        GameObject.DontDestroyOnLoad(go);
        // Runs asset cleanup after the instance exists, so the assets the instance uses stay
        // referenced during cleanup.
        var e = ScreenManager.unloadUnusedAssets();
        while (e.MoveNext()) yield return e.Current;
    }
    /// <summary>
    /// Returns the prefab asset itself, not an instance; Unload(false) keeps that asset usable
    /// after the bundle is released. The caller must instantiate it.
    /// </summary>
    public static GameObject loadBackgroundLocationPrefab()
    {
        AssetBundle assetBundle = create(BACKGROUNDS_ASSET_BUNDLE_NAME, false);
        UnityEngine.Object o = assetBundle.Load("BackgroundTextureAnchor", typeof(GameObject));
        assetBundle.Unload(false);
        return (GameObject)o;
    }
    public static string getFileProtocol()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.WindowsWebPlayer ||
            Application.platform == RuntimePlatform.WindowsPlayer)
            return "file:///";
        return "file://";
    }
    /// <summary>
    /// Exact, case-sensitive linear search; the result decides both the file suffix and whether
    /// textures are replaced after loading.
    /// </summary>
    public static bool isHvAsset(string prefix)
    {
        foreach (string s in hvAssets)
            if (s.Equals(prefix))
                return true;
        return false;
    }
    /// <summary>
    /// Path.GetExtension includes the dot, for example ".jpg" for "a.jpg". An empty extension is
    /// rejected before the substring search, because an empty string would match at index 0.
    /// </summary>
    public static bool isImage(string fileName)
    {
        string ext = Path.GetExtension(fileName);
        return !string.IsNullOrEmpty(ext) && TEXTURE_EXTENTIONS.IndexOf(ext) > -1;
    }
    /// <summary>
    /// Each bundle's images live in their own subfolder, for example persistentDataPath +
    /// "/abc/texs/Dracula".
    /// </summary>
    public static string getTexturesPath(string prefix)
    {
        return assetBundlesTexturesFolder + '/' + prefix;
    }
    /// <summary>
    /// Collects the distinct file paths in column 1 of the table under the bundle's texture folder.
    /// The HashSet removes repeats: SectarianMT has five rows but only three distinct files,
    /// because fire4.jpg appears three times. The order of the returned array is not defined. A
    /// table with no rows gives null instead of an empty array.
    /// </summary>
    private static string[] getTexturesPaths(string prefix, string[,] mtArray)
    {
        string tex_prefix = getTexturesPath(prefix);
        int rows = mtArray.GetLength(0);
        HashSet<string> hs = new HashSet<string>();
        for (int i = 0; i < rows; i++)
            hs.Add(Path.Combine(tex_prefix, mtArray[i, 1]));
        if (hs.Count > 0)
        {
            string[] ret = new string[hs.Count];
            hs.CopyTo(ret);
            hs.Clear();
            return ret;
        }
        return null;
    }
    /// <summary>
    /// Builds the material-name-to-texture map from the loader's results. Rows whose texture name
    /// has no entry in the loaded set are skipped, so those materials keep their bundled texture.
    /// Add throws if two rows share a material name.
    /// </summary>
    private static Dictionary<string, Texture2D> getMaterialTextures(string[,] mtArray, Dictionary<string, Texture2D> textures)
    {
        int rows = mtArray.GetLength(0);
        Dictionary<string, Texture2D> ret = new Dictionary<string, Texture2D>(rows);
        string matName, texName;
        Texture2D tex;
        for (int i = 0; i < rows; i++)
        {
            matName = mtArray[i, 0];
            texName = mtArray[i, 1];
            if (textures.TryGetValue(texName, out tex))
                ret.Add(matName, tex);
        }
        return ret;
    }
    /// <summary>
    /// Maps a bundle name to its material/texture table; an unknown name returns null, which makes
    /// both texture coroutines end without touching any material.
    /// </summary>
    private static string[,] getMaterialTextureArray(string prefix)
    {
        string[,] mtArray = null;
        if ("Agrimony".Equals(prefix))
            mtArray = AgrimonyMT;
        else if ("Armory".Equals(prefix))
            mtArray = ArmoryMT;
        else if ("Ashes".Equals(prefix))
            mtArray = AshesMT;
        else if ("Bulldog".Equals(prefix))
            mtArray = BulldogMT;
        else if ("Canyon".Equals(prefix))
            mtArray = CanyonMT;
        else if ("Castle".Equals(prefix))
            mtArray = CastleMT;
        else if ("Catacombs".Equals(prefix))
            mtArray = CatacombsMT;
        else if ("Cave".Equals(prefix))
            mtArray = CaveMT;
        else if ("Cemetery".Equals(prefix))
            mtArray = CemeteryMT;
        else if ("Cottage1".Equals(prefix))
            mtArray = Cottage1MT;
        else if ("Cottage2".Equals(prefix))
            mtArray = Cottage2MT;
        else if ("Crossroads".Equals(prefix))
            mtArray = CrossroadsMT;
        else if ("DarkMain".Equals(prefix))
            mtArray = DarkMainMT;
        else if ("DeadCity".Equals(prefix))
            mtArray = DeadCityMT;
        else if ("Dracula".Equals(prefix))
            mtArray = DraculaMT;
        else if ("Forest".Equals(prefix))
            mtArray = ForestMT;
        else if ("Galem".Equals(prefix))
            mtArray = GalemMT;
        else if ("Goblins".Equals(prefix))
            mtArray = GoblinsMT;
        else if ("Gopnik".Equals(prefix))
            mtArray = GopnikMT;
        else if ("Grot".Equals(prefix))
            mtArray = GrotMT;
        else if ("Heroes".Equals(prefix))
            mtArray = HeroesMT;
        else if ("HeroesWomen".Equals(prefix))
            mtArray = HeroesWomenMT;
        else if ("InsideTheCastle".Equals(prefix))
            mtArray = InsideTheCastleMT;
        else if ("KnightMain".Equals(prefix))
            mtArray = KnightMainMT;
        else if ("MechanicMan".Equals(prefix))
            mtArray = MechanicManMT;
        else if ("Mushroom".Equals(prefix))
            mtArray = MushroomMT;
        else if ("Narcomaniac".Equals(prefix))
            mtArray = NarcomaniacMT;
        else if ("NinjaMain".Equals(prefix))
            mtArray = NinjaMainMT;
        else if ("Pig".Equals(prefix))
            mtArray = PigMT;
        else if ("QuestGiverDrunkard".Equals(prefix))
            mtArray = QuestGiverDrunkardMT;
        else if ("QuestGiverMerchant".Equals(prefix))
            mtArray = QuestGiverMerchantMT;
        else if ("QuestGiverWarrior".Equals(prefix))
            mtArray = QuestGiverWarriorMT;
        else if ("QuestGiverWoman".Equals(prefix))
            mtArray = QuestGiverWomanMT;
        else if ("Scarecrow".Equals(prefix))
            mtArray = ScarecrowMT;
        else if ("School".Equals(prefix))
            mtArray = SchoolMT;
        else if ("Sectarian".Equals(prefix))
            mtArray = SectarianMT;
        else if ("Sewerage".Equals(prefix))
            mtArray = SewerageMT;
        else if ("Specter".Equals(prefix))
            mtArray = SpecterMT;
        else if ("Steading1".Equals(prefix))
            mtArray = Steading1MT;
        else if ("Steading2".Equals(prefix))
            mtArray = Steading2MT;
        else if ("Steading3".Equals(prefix))
            mtArray = Steading3MT;
        else if ("Storage".Equals(prefix))
            mtArray = StorageMT;
        else if ("Swamp".Equals(prefix))
            mtArray = SwampMT;
        else if ("Town1".Equals(prefix))
            mtArray = Town1MT;
        else if ("Town2".Equals(prefix))
            mtArray = Town2MT;
        else if ("Town3".Equals(prefix))
            mtArray = Town3MT;
        else if ("Weapons".Equals(prefix))
            mtArray = WeaponsMT;
        else if ("WolfMain".Equals(prefix))
            mtArray = WolfMainMT;
        else if ("Zombie".Equals(prefix))
            mtArray = ZombieMT;
        return mtArray;
    }
    /// <summary>
    /// Only spaces are encoded, for example "Bat 1.png" becomes "Bat%201.png".
    /// </summary>
    private static string escapeTextureName(string textureName)
    {
        return textureName.Replace(" ", "%20");
    }
    /// <summary>
    /// Changes the shared static table in place, so later readers see the escaped names. A second
    /// call changes nothing, because "%20" contains no space.
    /// </summary>
    private static void escapeTexturesNames(string[,] mtArray)
    {
        int rows = mtArray.GetLength(0);
        for (int i = 0; i < rows; i++)
            mtArray[i, 1] = escapeTextureName(mtArray[i, 1]);
    }
    /// <summary>
    /// Coroutine that loads a bundle's external textures and passes a material-name-to-texture map
    /// to aMatexs. If the bundle has no table, it ends without calling the callback at all. The
    /// loader's steps are driven to the end, and each is yielded as null, so the caller only waits
    /// one frame per step. Names are escaped first, so the paths given to the loader and the lookup
    /// keys in getMaterialTextures both use the escaped form.
    /// </summary>
    public static IEnumerator getMaterialTextures(string prefix, System.Action<Dictionary<string, Texture2D>> aMatexs)
    {
        string[,] mtArray = getMaterialTextureArray(prefix);
        if (mtArray == null)
            yield break;
        escapeTexturesNames(mtArray);
        string[] paths = getTexturesPaths(prefix, mtArray);
        TexturesAsync tAsync = new TexturesAsync(paths);
        var load = tAsync.load();
        while (load.MoveNext()) yield return null;
        Dictionary<string, Texture2D> matex = getMaterialTextures(mtArray, tAsync.Textures);
        // The map built above is filled before the loader is cleared.
        tAsync.clear();
        aMatexs(matex);
    }
    /// <summary>
    /// Replaces the main texture of each bundle material named in the map. matex stays null when
    /// getMaterialTextures exits early, and that case is caught right after the inner coroutine
    /// finishes. Each Material yields one frame, so a large bundle spreads the work over several
    /// frames.
    /// </summary>
    public static IEnumerator setTexturesToMaterials(string prefix, AssetBundle assetBundle)
    {
        Dictionary<string, Texture2D> matex = null;
        var en = getMaterialTextures(prefix, (value) => { matex = value; });
        while (en.MoveNext()) yield return en.Current;
        if (matex == null)
            yield break;
        UnityEngine.Object[] mats = assetBundle.LoadAll(typeof(Material));
        foreach (UnityEngine.Object o in mats)
        {
            if (o is Material)
            {
                Material m = (Material)o;
                Texture2D tex;
                if (matex.TryGetValue(m.name, out tex))
                {
                    // The old texture is destroyed before replacement. In the editor
                    // DestroyImmediate with allowDestroyingAssets set to true is used, because
                    // Destroy cannot remove asset objects there.
                    if (m.mainTexture != null)
                    {
                        if (!Application.isEditor)
                            GameObject.Destroy(m.mainTexture);
                        else
                            GameObject.DestroyImmediate(m.mainTexture, true);
                    }
                    m.mainTexture = tex;
                }
                yield return null;
            }
        }
        // Only the dictionary is emptied; the textures stay assigned to the materials.
        matex.Clear();
    }
    /// <summary>
    /// Synchronous variant of texture replacement. It finds each material's first matching row by a
    /// linear scan and reads and decodes the image file directly. It does not use the texture
    /// loader or escape the names.
    /// </summary>
    public static IEnumerator setTexturesToMaterials0(string prefix, AssetBundle assetBundle)
    {
        string[,] mtArray = getMaterialTextureArray(prefix);
        if (mtArray == null)
            yield break;
        int rows = mtArray.GetLength(0);
        string protocol = getFileProtocol() + getTexturesPath(prefix) + '/';
        // Cache keyed by texture name, so a file shared by several materials is decoded once. In
        // SectarianMT, fire4.jpg is read once and then reused for the next two materials.
        Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>(rows);
        UnityEngine.Object[] mats = assetBundle.LoadAll(typeof(Material));
        foreach (UnityEngine.Object o in mats)
        {
            if (o is Material)
            {
                Material m = (Material)o;
                string matName = m.name;
                string texName = null;
                for (int i = 0; i < rows; i++)
                {
                    if (matName.Equals(mtArray[i, 0]))
                    {
                        texName = mtArray[i, 1];
                        break;
                    }
                }
                if (texName != null)
                {
                    Texture2D tex;
                    // When the name is not cached, TryGetValue leaves tex null; it stays null if
                    // the file cannot be read, and the material is then left unchanged.
                    if (!textures.TryGetValue(texName, out tex))
                    {
                        string fileName = protocol + texName;
                        if (File.Exists(fileName))
                        {
                            byte[] bytes = System.IO.File.ReadAllBytes(fileName);
                            if (bytes != null)
                            {
                                // The 1x1 size is temporary; LoadImage replaces the size and
                                // pixels with those of the decoded image.
                                tex = new Texture2D(1, 1);
                                tex.LoadImage(bytes);
                                textures.Add(texName, tex);
                            }
                        }
                    }
                    if (tex != null)
                    {
                        if (m.mainTexture != null)
                        {
                            if (!Application.isEditor)
                                GameObject.Destroy(m.mainTexture);
                            else
                                GameObject.DestroyImmediate(m.mainTexture, true);
                        }
                        m.mainTexture = tex;
                    }
                }
                // One frame is yielded per material, whether or not its texture was replaced.
                yield return null;
            }
        }
        textures.Clear();
    }
    #endregion helpers


    #region HvAssets info
    /// <summary>
    /// Each row pairs a Material.name found in the bundle (column 0) with an image file name in
    /// that bundle's texture folder (column 1). Several materials may share one file, as with
    /// "Rman1_1_DM 1" pointing to a different file than "Rman1_1_DM".
    /// </summary>
    static public readonly string[,] HeroesMT = {
                 {"RManNormalLegs1_1_DM", "RManNormalLegs1_1_DM.jpg"}
                ,{"RManNormalHead1_1_DM", "RManNormalHead1_1_DM.jpg"}
                ,{"RManNormalChest1_1_DM", "RManNormalChest1_1_DM.jpg"}
                ,{"RManEpicChest1_1_DM", "RManEpicChest1_2_DM.jpg"}
                ,{"RManNormalArms1_1_DM", "RManNormalArms1_1_DM.jpg"}
                ,{"RManEpicLegs1_1_DM", "RManEpicLegs1_2_DM.jpg"}
                ,{"RManEpicHead1_1_DM", "RManEpicHead1_2_DM.jpg"}
                ,{"RManDefenceHead1_1_DM", "RManDefenceHead1_1_DM.jpg"}
                ,{"RManEpicArms1_1_DM", "RManEpicArms1_2_DM.jpg"}
                ,{"RManDodgeLegs1_1_DM", "RManDodgeLegs1_1_DM.jpg"}
                ,{"RManDodgeHead1_1_DM", "RManDodgeHead1_1_DM.jpg"}
                ,{"RManDodgeChest1_1_DM", "RManDodgeChest1_1_DM.jpg"}
                ,{"RManDodgeArms1_1_DM", "RManDodgeArms1_1_DM.jpg"}
                ,{"RManDefenceLegs1_1_DM", "RManDefenceLegs1_1_DM.jpg"}
                ,{"RManDefenceChest1_1_DM", "RManDefenceChest1_1_DM.jpg"}
                ,{"RManDefenceArms1_1_DM", "RManDefenceArms1_1_DM.jpg"}
                ,{"RManDamageLegs1_1_DM", "RManDamageLegs1_1_DM.jpg"}
                ,{"RManDamageHead1_1_DM", "RManDamageHead1_1_DM.jpg"}
                ,{"RManDamageChest1_1_DM", "RManDamageChest1_1_DM.jpg"}
                ,{"RManDamageArms1_1_DM", "RManDamageArms1_1_DM.jpg"}
                ,{"Rman1_1_DM", "Rman1_1_DM.jpg"}
                ,{"Rman1_1_DM 1", "BMan_1_DM.jpg"}};
    static public readonly string[,] HeroesWomenMT = {
        {"RWomanDamageArms1_1_DM", "WomanDamageArms_DM.jpg"}
        , {"RWomanDodgeArms1_1_DM", "WomanDodgeArms_DM.jpg"}
        , {"RWomanNormalChest1_1_DM", "WomanNormalChest_DM.jpg"}
        , {"RWomanNormalLegs1_1_DM", "WomanNormalLegs_DM.jpg"}
        , {"RWomanNormalHead1_1_DM", "WomanNormalHead_DM.jpg"}
        , {"RWoman2_1_DM", "BWoman_1_DM.jpg"}
        , {"RWomanDamageHead1_1_DM", "WomanDamageHead_DM.jpg"}
        , {"RWomanNormalArms1_1_DM", "WomanNormalArms_DM.jpg"}
        , {"RWomanDefenceLegs1_1_DM", "WomanDefenceLegs_DM.jpg"}
        , {"RWomanDodgeHead1_1_DM", "WomanDodgeHead_DM.jpg"}
        , {"RWomanHair1_1_DM", "WomanHair2_DM.jpg"}
        , {"RWomanEpicLegs1_1_DM", "WomanEpicLegs_DM.jpg"}
        , {"RWomanDefenceArms1_1_DM", "WomanDefenceArms_DM.jpg"}
        , {"RWomanEpicChest1_1_DM", "WomanEpicChest_DM.jpg"}
        , {"RWomanEpicArms1_1_DM", "WomanEpicArms_DM.jpg"}
        , {"RWomanDodgeChest1_1_DM", "WomanDodgeChest_DM.jpg"}
        , {"RWomanDefenceChest1_1_DM", "WomanDefenceChest_DM.jpg"}
        , {"RWomanDamageLegs1_1_DM", "WomanDamageLegs_DM.jpg"}
        , {"RWomanDamageChest1_1_DM", "WomanDamageChest_DM.jpg"}
        , {"RWomanDodgeLegs1_1_DM", "WomanDodgeLegs_DM.jpg"}
        , {"RWomanDefenceHead1_1_DM", "WomanDefenceHead_DM.jpg"}
        , {"RWomanEpicHead1_1_DM", "WomanEpicHead_DM.jpg"}
        , {"RWomanHair1_1_DM 1", "BWoman_2_DM.jpg"}
        , {"RWoman2_1_DM 1", "Woman2_DM.jpg"}};
    static public readonly string[,] AgrimonyMT = {{"Plant-Textura", "Plant-Textura.jpg"}};
    static public readonly string[,] BulldogMT = {{"Bulldog_DM", "Bulldog_DM.jpg"}};
    static public readonly string[,] DarkMainMT = {{"Dark", "Dark_Textura.jpg"}};
    /// <summary>
    /// "Bat 1.png" contains a space and is stored as "Bat%201.png" after the first call to
    /// escapeTexturesNames.
    /// </summary>
    static public readonly string[,] DraculaMT = {
        {"mysticSmokeA", "mysticSmokeA.jpg"} 
        ,{"BatParicle", "Bat 1.png"} 
        ,{"Dracula_Material__27", "Dracula-Textura.jpg"} 
        ,{"Bat_Textura", "Bat_Textura.jpg"}
    };
    static public readonly string[,] GalemMT = {{"Golem_DM", "Golem_DM.jpg"}};
    static public readonly string[,] GoblinsMT = {{"TrolGreen", "trol1_Textura2.jpg"} 
        , {"TrolBrown", "trol2_Textura2.jpg"}};
    static public readonly string[,] GopnikMT = {{"Gopnik_DM", "Gopnik_DM.jpg"}};
    static public readonly string[,] KnightMainMT = {{"KnightMaterial", "knight_Textura.jpg"}};
    static public readonly string[,] MechanicManMT = {{"MechanicMan", "Mechanical-old-man_NEW.jpg"}};
    static public readonly string[,] MushroomMT = {{"02 - Default", "Mushroom-Textura.jpg"}};
    static public readonly string[,] NarcomaniacMT = {{"Poof1", "SteamBlur.png"}, {"diff1", "Rastaman_DM.jpg"}};
    static public readonly string[,] NinjaMainMT = {{"NINGA_Textura", "NINGA_Textura.jpg"}};
    static public readonly string[,] PigMT = {{"20 - Default", "Pig-Textura.jpg"}};
    static public readonly string[,] QuestGiverDrunkardMT = {{"drunkard_Textura", "drunkard_Textura.jpg"}};
    static public readonly string[,] QuestGiverMerchantMT = {{"Merchant-Textura", "Merchant-Textura.jpg"}};
    static public readonly string[,] QuestGiverWarriorMT = {{"Warrior_Textura", "Warrior_Textura.jpg"}};
    static public readonly string[,] QuestGiverWomanMT = {{"Girl_Textura", "Girl_Textura.jpg"}};
    static public readonly string[,] ScarecrowMT = {{"Material__28", "Scarecrow_DM.jpg"}};
    /// <summary>
    /// Three material names point to the same fire4.jpg, so getTexturesPaths returns three paths
    /// for these five rows.
    /// </summary>
    static public readonly string[,] SectarianMT = {
        {"No Name", "fire4.jpg"} 
        ,{"Fire Add_01", "fire4.jpg"} 
        , {"FireStone", "fire4.jpg"} 
        , {"Spark_01", "spark.jpg"}
        ,{"blinn1", "Sectarian_DM.jpg"}
    };
    static public readonly string[,] SpecterMT = {{"Specter", "specrt_DM_2.jpg"}};
    static public readonly string[,] WolfMainMT = {{"Wolf_DM", "Wolf_DM.jpg"}};
    static public readonly string[,] ZombieMT = {{"Zombie_DM", "Zombie_DM.jpg"}};




    /// <summary>
    /// Tables from here on cover location bundles; file names such as Three.jpg, Krug.jpg and
    /// Scool-Ground2.jpg appear in several tables, but each bundle reads them from its own folder
    /// under the textures path.
    /// </summary>
    static public readonly string[,] ArmoryMT = {
        {"stena_1", "armory_wall.jpg"}
        ,{"pol copy", "Armory_ground.jpg"} 
        ,{"room-2_UVW", "room-2_UVW.jpg"}
    };
    static public readonly string[,] AshesMT = {
        {"Ashes_Ground2", "Ashes_Ground2.jpg"}
        , {"Ashes_", "Ashes_.jpg"} 
        , {"wasteland_Back", "wasteland_Back2.jpg"} 
        , {"Ashes_Ground", "Ashes_Ground.jpg"} 
        , {"m_dym_02", "m_dym_02.jpg"}
    };
    static public readonly string[,] CanyonMT = {
          {"Scool-Ground", "Canyon_ground.jpg"} 
        , {"Canyon", "Canyon.jpg"} 
        , {"Canyon_back", "Canyon_back.jpg"}
    };
    /// <summary>
    /// Material names with spaces or '#' are matched against Material.name exactly as written; only
    /// column 1 is escaped.
    /// </summary>
    static public readonly string[,] CastleMT = { 
        {"CastleRock___Back", "CastleRock___Back.jpg"} 
        , {"Krug", "Krug.jpg"} 
        , {"Forest_Textura", "Forest_Textura.jpg"} 
        , {"castle_uvw", "castle_uvw.jpg"} 
        , {"FlagFXtest 1-01 - Default", "flag2Blue.jpg"} 
        , {"Material #49", "Scool-Ground.jpg"} 
        , {"Grave ground", "Scool-Ground2.jpg"} 
        , {"Three", "Three.jpg"}
    };
    static public readonly string[,] CatacombsMT = { 
        {"lu4i", "lu4i.jpg"} 
        , {"Catacombs-textura_NEW copy", "Catacombs-textura_NEW copy.jpg"} 
        , {"CatacombsGr", "Catacombs_GR.jpg"}
    };
    static public readonly string[,] CaveMT = { 
        {"Cave_Textura", "Cave_Textura.jpg"} 
        , {"Cave_ground", "Cave_ground.jpg"}
    };
    static public readonly string[,] CemeteryMT = { 
        {"Graveyard_Back", "3adnik_Kladbishe_4.jpg"} 
        , {"graveyard_Textura_last", "graveyard_Textura_last.jpg"} 
        , {"Material #1081", "Scool-Ground2.jpg"} 
        , {"Bat_Textura", "Bat_texture.jpg"}
    };
    static public readonly string[,] Cottage1MT = { 
        {"roof", "Roof.jpg"} 
        , {"Textura-Wood1", "Textura-Wood1.jpg"} 
        , {"Wall2n", "Wall2n.jpg"} 
        , {"Wall_Door", "Wall_Door.jpg"} 
        , {"Textura", "Textura.jpg"}
    };
    static public readonly string[,] Cottage2MT = { 
        {"izba_dark", "izba_dark.jpg"} 
        , {"Izba__2", "Izba__2.jpg"} 
        , {"izba2_floor", "izba2_floor.jpg"} 
        , {"roof_izba21", "roof_izba2.jpg"}
    };
    static public readonly string[,] CrossroadsMT = { 
        {"3adnik_hutor_5", "3adnik_hutor_5.jpg"} 
        , {"Three", "Three.jpg"} 
        , {"Grass_ground", "Grass_ground.jpg"} 
        , {"Perecrestok_Textura", "Perecrestok_Textura.jpg"} 
        , {"grass_", "grass_.jpg"}
    };
    static public readonly string[,] DeadCityMT = { 
        {"Fire Add_01", "fire4.jpg"} 
        , {"DeadCity_Ground", "DeadCity_Ground.jpg"} 
        , {"Dead_City_Wrap", "Dead_City_Wrap.jpg"}
    };
    static public readonly string[,] ForestMT = { 
        {"Grass_ground", "Grass_ground.jpg"} 
        , {"Forest_Textura", "Forest_Textura.jpg"} 
        , {"Daylight Water", "Water fallback.jpg"} 
        , {"Krug", "Krug.jpg"} 
        , {"3adnik_hutor_5", "3adnik_hutor_5.jpg"} 
        , {"Three", "Three.jpg"}
    };
    static public readonly string[,] GrotMT = { 
        {"pol_Grot", "pol_Grot.jpg"} 
        , {"Nighttime Water", "Water fallback.jpg"} 
        , {"grot_Textura", "grot_Textura.jpg"}
    };
    static public readonly string[,] InsideTheCastleMT = { 
        {"CastleRock___Back", "CastleRock___Back.jpg"} 
        , {"castle_in_UVW", "castle_in_UVW.jpg"} 
        , {"Gorod_Ground", "Gorod_Ground.jpg"} 
        , {"Wall", "Wall.jpg"} 
        , {"Grass_ground", "Grass_ground.jpg"} 
        , {"Forest_Textura", "Forest_Textura.jpg"}
    };
    static public readonly string[,] SchoolMT = { 
        {"school_Textura", "school_Textura.jpg"} 
        , {"01 - Default", "flag2.jpg"} 
        , {"Material #1196", "Grave-ground.jpg"} 
        , {"Krug2", "Krug.jpg"} 
        , {"Material #1198", "Rock_Back.jpg"}
    };
    static public readonly string[,] SewerageMT = { 
        {"Canalizatia", "canalizacia_uvw copy.jpg"} 
        , {"Material #1837", "Canalizacia_beck.jpg"} 
        , {"Material #30", "canalizacia_ground.jpg"}
    };
    static public readonly string[,] Steading1MT = { 
        {"Gorod_1_Beck", "3adnik_hutor_4_LOW.jpg"} 
        , {"Three", "Three.jpg"} 
        , {"Scool-Ground2", "Scool-Ground2.jpg"} 
        , {"Krug2", "Krug.jpg"} 
        , {"Hutor_1_Textura", "Hutor_1_Textura.jpg"}
    };
    static public readonly string[,] Steading2MT = { 
        {"ShipWrap", "ShipWrap.jpg"} 
        , {"Scool-Ground2", "Scool-Ground2.jpg"} 
        , {"Krug2", "Krug.jpg"} 
        , {"Three", "Three.jpg"} 
        , {"3d_hutor2_UVW_new", "3d_hutor2_UVW_new.jpg"} 
        , {"water64", "water64.jpg"} 
        , {"Gorod_1_Beck", "3adnik_hutor_4_LOW.jpg"} 
        , {"Daylight Water", "Water fallback.jpg"}
    };
    static public readonly string[,] StorageMT = { 
        {"storeroom_Textura", "storeroom_Textura.jpg"} 
        , {"Grot_-ground", "Grot_-ground.jpg"}
    };
    static public readonly string[,] Steading3MT = { 
        {"Three", "Three.jpg"} 
        , {"Material #20458", "Forest_Back_1.jpg"} 
        , {"Material #20368", "Hutor3_Textura.jpg"} 
        , {"Scool-Ground2", "Scool-Ground2.jpg"} 
        , {"Krug", "Krug.jpg"} 
        , {"KAmish", "grass_.jpg"} 
        , {"paytina", "paytina.png"}
    };
    static public readonly string[,] SwampMT = { 
        {"BolotoGround", "boloto_ground.jpg"} 
        , {"TexturaBoloto", "Textura-Boloto 1.jpg"} 
        , {"Three", "Three.jpg"} 
        , {"Material #2737", "BolotoBG.jpg"}
    };
    static public readonly string[,] Town1MT = { 
        {"Gorod_Back", "Gorod_Back.jpg"} 
        , {"Three", "Three.jpg"} 
        , {"Gorod_Ground", "Gorod_Ground.jpg"} 
        , {"Gorod1_Textura", "Gorod1_Textura.jpg"}
    };
    static public readonly string[,] Town2MT = { 
        {"Material #1198", "3adnik_hutor_5.jpg"} 
        , {"gorod2_Textura", "gorod2_Textura.jpg"} 
        , {"Scool-Ground2", "Scool-Ground2.jpg"} 
        , {"Krug", "Krug.jpg"} 
        , {"Flame", "flame2.jpg"}
    };
    static public readonly string[,] Town3MT = { 
        {"Gorod3_Textura", "Gorod3_Textura copy.jpg"} 
        , {"Forest_Textura", "Forest_Textura.jpg"} 
        , {"Gorod_Ground", "Gorod_Ground.jpg"} 
        , {"Material #2510", "Grass_ground.jpg"} 
        , {"Gorod_Back", "Gorod_Back.jpg"}
    };
    /// <summary>
    /// Weapons is the table that createWeapons uses through setTexturesToMaterials when it builds
    /// the persistent Weapons object.
    /// </summary>
    static public readonly string[,] WeaponsMT = { 
        {"axe2_1", "axe2_1_DM.jpg"} 
        , {"axe4_1", "axe4_1_DM.jpg"} 
        , {"axe5_1", "axe5_1_DM.jpg"} 
        , {"Axe_125", "axe8_1.jpg"} 
        , {"Axe_145", "axe10_1.jpg"} 
        , {"axe3_1", "axe3_1_DM.jpg"} 
        , {"axe1_1", "axe1_1_DM.jpg"} 
        , {"sword1_1_DM", "sword1_1_DM.jpg"} 
        , {"Sword4_1_DM", "Sword4_1_DM.jpg"} 
        , {"Sword5_1_DM", "Sword5_1_DM.jpg"} 
        , {"mace4_1_DM", "mace4_1_DM.jpg"} 
        , {"Sword3_1_DM", "Sword3_1_DM.jpg"} 
        , {"sword2_1_DM", "sword2_1_DM.jpg"} 
        , {"mace5_1_DM", "mace5_1_DM.jpg"} 
        , {"mace2_1_DM", "mace2_1_DM.jpg"} 
        , {"mace3_1_DM", "mace3_1_DM.jpg"} 
        , {"mace1_1_DM", "mace1_1_DM.jpg"} 
        , {"shield3_1_DM", "shield3_1_DM.jpg"} 
        , {"shield5_1_DM", "shield5_1_DM.jpg"} 
        , {"sheild1_1_DM", "sheild1_1_DM.jpg"} 
        , {"shield2_1_DM", "shield2_1_DM.jpg"} 
        , {"shield4_1_DM", "shield4_1_DM.jpg"} 
        , {"Axe_105", "axe6_1.jpg"} 
        , {"Axe_115", "axe7_1.jpg"} 
        , {"Axe_135", "axe9_1.jpg"} 
        , {"Sword6_1", "sword6_1.jpg"} 
        , {"Sword7_1", "sword7_1.jpg"} 
        , {"Sword8_1", "sword8_1.jpg"} 
        , {"Sword9_1", "sword9_1.jpg"} 
        , {"Sword10_1", "sword10_1.jpg"}
    };
    #endregion HvAssets info
}

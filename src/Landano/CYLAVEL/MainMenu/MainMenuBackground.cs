/*
 * Manages the main menu background: a row of slice quads plus groups of room-object sprites, whose
 * textures are loaded from the menu bundle through AssetLoader handles and released when no longer
 * used. Awake copies materials, gathers the sprites under each group anchor and runs a first
 * texture pass. LateUpdate repeats that pass until the bundle has loaded, and afterwards whenever
 * a registered sprite becomes active. Each pass sorts slices and sprites into visible sets, then
 * loads missing textures for the visible ones, keeping every handle in m_TextureHandles so
 * unloading can find it by its asset. Sprites that share an original material share one copy of
 * it, and a per-atlas list of visible users decides when an atlas texture may be released.
 */
using UnityEngine;
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.Assets;
using System;
using System.Linq;

namespace Landano.CYLAVEL.MainMenu
{
    /// <summary>
    /// Class used to represent the menu's background made of sprites and backgrounds slices.
    /// </summary>
    public class MainMenuBackground : MonoBehaviour
    {
        /// <summary>
        /// Slice numbers are one-based and two digits wide: slice index 0 gives
        /// MainMenu_BackgroundSlice_01.png and index 11 gives MainMenu_BackgroundSlice_12.png.
        /// </summary>
        private const string SLICE_PATH_FORMAT = "Assets/BundleSources/menu/Textures/MainMenu/MainMenu_BackgroundSlice_{0}.png";
        private const string MISSING_HANDLE_ERROR_MSG_FORMAT = "Could not find handle to unload texture {0}";
        private const string ATLAS_ASSET_DATABASE_PATH_FORMAT = "Assets/BundleSources/menu/Textures/RoomObjectAtlas/{0}.png";
        private const string MATERIAL_NAME_CLEAR_STRING = "@1x/";
        /// <summary>
        /// Clamped copies are a fifth of their slice's height: a slice scaled 10 units high gets
        /// copies 2 units high above and below it.
        /// </summary>
        private const float CLAMPED_SLICE_HEIGHT_RATIO = 0.2f;
        /// <summary>
        /// Bottom copies use a V tiling of -1, which draws the texture mirrored vertically. Top
        /// copies keep normal tiling but shift V by 1.
        /// </summary>
        private static readonly Vector2 CLAMPED_SLICE_BOTTOM_TILING = new Vector2(1, -1f);
        private static readonly Vector2 CLAMPED_SLICE_BOTTOM_OFFSET = new Vector2(0, 0);
        private static readonly Vector2 CLAMPED_SLICE_TOP_TILING = new Vector2(1, 1);
        private static readonly Vector2 CLAMPED_SLICE_TOP_OFFSET = new Vector2(0, 1);
        [SerializeField, Header("Specifies the properties of the background."), Header("There is a ContextMenu you can use to generate the background once you have configured the width and slices.")]
        private float m_BackgroundWidth;
        [SerializeField]
        private List<RoomObjectGroup> m_RoomObjectsAnchors;

        /// <summary>
        /// These lists are created in InitializeRoomObjects, so they are null until Awake has
        /// gathered the sprites.
        /// </summary>
        private List<LandanoSprite> m_VisibleRoomObjects;
        private List<LandanoSprite> m_InvisibleRoomObjects;
        /// <summary>
        /// For each atlas, this holds the visible sprites that use it. An atlas texture is released
        /// only once its list is empty.
        /// </summary>
        private Dictionary<LandanoSpriteAtlasData, List<LandanoSprite>> m_SpritesAtlasesReferences = new Dictionary<LandanoSpriteAtlasData, List<LandanoSprite>>();
        [SerializeField]
        private List<MeshRenderer> m_Slices = new List<MeshRenderer>();
        /// <summary>
        /// These are indexes into m_Slices. A slice holds a texture only while its index is in this
        /// list.
        /// </summary>
        private List<int> m_VisibleSlicesIndexes = new List<int>();
        /// <summary>
        /// After CreateClampedSlices there are two entries per slice: index 2i is the copy below
        /// slice i and 2i+1 is the copy above it.
        /// </summary>
        private List<MeshRenderer> m_ClampedSlices = new List<MeshRenderer>();
        /// <summary>
        /// This holds every loaded handle, and unloading looks a handle up by its Asset. A texture
        /// with no handle here is logged and only detached.
        /// </summary>
        private List<IAssetHandle<Texture2D>> m_TextureHandles = new List<IAssetHandle<Texture2D>>();
        /// <summary>
        /// Each sprite's renderer bounds at the time of registration, flattened to 2D.
        /// </summary>
        private Dictionary<LandanoSprite, Bounds> m_RoomObjectsBounds = new Dictionary<LandanoSprite, Bounds>();
        /// <summary>
        /// This maps each original sprite material to the single copy that every sprite with that
        /// material renders with. Textures are written to both materials, and the copies are
        /// destroyed in OnDestroy.
        /// </summary>
        private Dictionary<Material, Material> m_MaterialToSharedMaterialMap = new Dictionary<Material, Material> ();
        /// <summary>
        /// This stays false until a pass has run with the menu bundle loaded, which keeps
        /// LateUpdate retrying.
        /// </summary>
        private bool m_IsInitialized;

        private AssetLoader m_AssetLoaderInstance;
        /// <summary>
        /// This is the original material of the last slice handled in InitializeSlices. It is used
        /// only to tell the copies apart from originals when they are destroyed.
        /// </summary>
        private Material m_InitialMaterial;

        /// <summary>
        /// Set when a registered sprite is activated, so that the next LateUpdate runs a pass and
        /// loads that sprite's texture.
        /// </summary>
        private bool m_SpriteWasEnabledSinceLastUpdate;

        public float BackgroundWidth
        {
            get { return m_BackgroundWidth; }
        }

        /// <summary>
        /// Awake method of the Unity MonoBehaviour life-cycle.
        /// </summary>
        private void Awake()
        {
            // The order matters. Slice materials are copied before any texture is assigned, and
            // room objects are gathered (which creates the visible lists) before UpdateTextures
            // uses those lists. If the bundle is not loaded yet, this first pass loads nothing and
            // LateUpdate retries.
            m_AssetLoaderInstance = AssetLoader.Instance;
            m_AssetLoaderInstance.LoadMenuBundle();
            InitializeCameraBounds();
            InitializeSlices();
            InitializeRoomObjects();
            UpdateTextures(Vector3.zero);
        }

        /// <summary>
        /// Update method of the Unity MonoBehaviour life-cycle.
        /// </summary>
        private void LateUpdate()
        {
            // A pass runs each frame until the bundle has loaded once, and after that only
            // following a sprite activation. The flag is cleared only after a pass that ran with
            // the bundle loaded, so an activation seen before loading is not lost.
            if (m_SpriteWasEnabledSinceLastUpdate || !m_IsInitialized)
            {
                if (m_AssetLoaderInstance.IsMenuBundleLoaded)
                {
                    UpdateTextures(Vector2.zero);
                    m_IsInitialized = true;
                    m_SpriteWasEnabledSinceLastUpdate = false;
                }
            }
        }

        /// <summary>
        /// Runs a texture pass on demand, the same pass that LateUpdate runs.
        /// </summary>
        public void UpdateBounds(Vector3 offset)
        {
            UpdateTextures(offset);
        }

        /// <summary>
        /// OnDestroy method of the Unity MonoBehaviour life-cycle.
        /// </summary>
        private void OnDestroy()
        {
            m_VisibleSlicesIndexes.Clear();

            // Clearing the visible lists before unloading makes every slice and every sprite
            // count as unused, so their textures are released.
            m_InvisibleRoomObjects.AddRange(m_VisibleRoomObjects);
            m_VisibleRoomObjects.Clear();

            UnloadUnusedSlicesTextures();
            UnloadUnusedRoomObjectsTextures();

            // This runs after unloading, because unloading still reads the copied materials and
            // the material map.
            DestroyCopiesOfMaterials();

            m_AssetLoaderInstance = null;
        }

        /// <summary>
        /// Adds the given sprite to the list of sprites managed by this Background instance.
        /// </summary>
        /// <param name="sprite">The sprite that needs to be managed</param>
        /// <param name="group">The sprite's group</param>
        public void AddRoomObject(LandanoSprite sprite, RoomObjectGroup group)
        {
            // The object and its renderer are forced on while the bounds are read and the material
            // is swapped, and their previous states are put back afterwards.
            bool backupActive = sprite.gameObject.activeSelf;
            bool backupEnabled = sprite.MeshRenderer.enabled;
            sprite.gameObject.SetActive(true);
            sprite.MeshRenderer.enabled = true;

            if (group == null)
            {
                Debudge.LogError("Can't add this sprite to the Main Menu Background because it's group could not be found.");
                return;
            }

            group.m_AssignedSprites.Add(sprite);
            Bounds bounds = sprite.MeshRenderer.bounds;
            // Casting to Vector2 drops z, so a renderer centred at (3, 4, 5) is stored centred at
            // (3, 4, 0) with zero depth. Dictionary.Add throws if the sprite was already
            // registered.
            m_RoomObjectsBounds.Add(sprite, new Bounds((Vector2)bounds.center, (Vector2)bounds.size));

            Material originalSpriteMaterial = sprite.MeshRenderer.sharedMaterial;
            // The first sprite seen with a given material creates its copy, and later sprites with
            // that material reuse it, so one texture assignment serves all of them.
            if (!m_MaterialToSharedMaterialMap.ContainsKey(originalSpriteMaterial))
            {
                m_MaterialToSharedMaterialMap[originalSpriteMaterial] = new Material(originalSpriteMaterial);
            }
            sprite.MeshRenderer.sharedMaterial = m_MaterialToSharedMaterialMap[originalSpriteMaterial];

            sprite.gameObject.SetActive(backupActive);
            sprite.MeshRenderer.enabled = backupEnabled;

            // Each call adds a new notifier, whose ActiveStateChanged event reports activations to
            // OnRoomObjectVisibilityChanged.
            ActiveStateNotifier notifier = sprite.gameObject.AddComponent<ActiveStateNotifier>();
            notifier.ActiveStateChanged += OnRoomObjectVisibilityChanged;
        }

        public void CreateClampedSlices()
        {
            // The clone below is made before the clone above, so clone indexes line up with the 2i
            // and 2i+1 lookups in the load and unload methods. Clones made after a slice has its
            // texture start with that texture, because their material is copied from the slice's.
            for(int i = 0; i < m_Slices.Count;i++)
            {
                CreateClampedSlice(i, -1, CLAMPED_SLICE_BOTTOM_TILING, CLAMPED_SLICE_BOTTOM_OFFSET);
                CreateClampedSlice(i, 1, CLAMPED_SLICE_TOP_TILING, CLAMPED_SLICE_TOP_OFFSET);
            }
        }

        public void ReleaseClampedSlices()
        {
            // After the clone objects are destroyed the list is emptied, and from then on load and
            // unload skip the clone updates because their index bound check fails.
            for(int i = 0; i < m_ClampedSlices.Count; i++)
            {
                GameObject.Destroy(m_ClampedSlices[i].gameObject);
            }
            m_ClampedSlices.Clear();
        }

        /// <summary>
        /// Update the textures used by the background and room objects.
        /// </summary>
        private void UpdateTextures(Vector3 offset)
        {
            // Each half assigns visibility before loading, so loading acts only on the current
            // visible sets. Unloading is not part of this pass.
            AssignCurrentlyVisibleSlices();
            LoadSlicesTextures();

            AssignCurrentlyVisibleRoomObjects();
            LoadRoomObjectsTextures();
        }

        private void InitializeCameraBounds()
        {
        }

        private void InitializeSlices()
        {
            // Every slice gets its own material copy, so textures set later never touch the
            // original material. Slices stay inactive until LoadSlicesTextures gives them a
            // texture.
            for(int i = 0; i < m_Slices.Count; i++)
            {
                m_InitialMaterial = m_Slices[i].sharedMaterial;
                m_Slices[i].sharedMaterial = new Material(m_Slices[i].sharedMaterial);
                m_Slices[i].gameObject.SetActive(false);
            }
        }

        private void InitializeRoomObjects()
        {
            // Sprites under each anchor are registered, including inactive ones, while
            // LandanoAnimationCurveSprite instances are skipped. Each group's list is cleared
            // first so that only the sprites found now are kept. The count sets the capacity of
            // the two visibility lists.
            int objectCount = 0;
            foreach (RoomObjectGroup roomObjectGroup in m_RoomObjectsAnchors)
            {
                roomObjectGroup.m_AssignedSprites.Clear();
                foreach (LandanoSprite spriteComponent in roomObjectGroup.m_Transform.GetComponentsInChildren<LandanoSprite>(true))
                {
                    if (!(spriteComponent is LandanoAnimationCurveSprite))
                    {
                        objectCount++;
                        AddRoomObject(spriteComponent, roomObjectGroup);
                    }
                }
            }
            m_VisibleRoomObjects = new List<LandanoSprite>(objectCount);
            m_InvisibleRoomObjects = new List<LandanoSprite>(objectCount);
        }

        /// <summary>
        /// Returns the first group holding a sprite with the same atlas name, or null when no group
        /// does.
        /// </summary>
        private RoomObjectGroup FindObjectGroup(LandanoSprite sprite)
        {
            foreach (RoomObjectGroup roomObjectGroup in m_RoomObjectsAnchors)
            {
                if (roomObjectGroup.m_AssignedSprites.Exists(x => x.AtlasData.AtlasName == sprite.AtlasData.AtlasName))
                {
                    return roomObjectGroup;
                }
            }
            return null;
        }

        /// <summary>
        /// Assigns the currently visible slices.
        /// </summary>
        private void AssignCurrentlyVisibleSlices()
        {
            // Each index is added once and removed only when not visible. Because isVisible is set
            // to true here, every slice index is in the list after a call.
            for (int i = 0; i < m_Slices.Count; i++)
            {
                bool isVisible = true;
                if (isVisible && !m_VisibleSlicesIndexes.Contains(i))
                {
                    m_VisibleSlicesIndexes.Add(i);
                }
                else if (!isVisible && m_VisibleSlicesIndexes.Contains(i))
                {
                    m_VisibleSlicesIndexes.Remove(i);
                }
            }
        }

        /// <summary>
        /// Assigns the correct RoomObject instances to the correct visible and invisible groups.
        /// </summary>
        private void AssignCurrentlyVisibleRoomObjects()
        {
            foreach (RoomObjectGroup roomObjectGroup in m_RoomObjectsAnchors)
            {
                for (int i = 0; i < roomObjectGroup.m_AssignedSprites.Count; i++)
                {
                    var sprite = roomObjectGroup.m_AssignedSprites[i];

                    var isVisible = true;
                    var isInvisible = true;

                    // With both flags true, every assigned sprite is taken out of the invisible
                    // list and added once to the visible list.
                    if (isInvisible && isVisible)
                    {
                        m_InvisibleRoomObjects.Remove(sprite);

                        if (!m_VisibleRoomObjects.Contains(sprite))
                        {
                            m_VisibleRoomObjects.Add(sprite);
                        }
                    }
                    else if (!isVisible && m_VisibleRoomObjects.Contains(sprite))
                    {
                        m_VisibleRoomObjects.Remove(sprite);

                        if (isInvisible)
                        {
                            m_InvisibleRoomObjects.Add(sprite);
                        }
                        else
                        {
                            GetLandanoSpriteGroupForAtlas(sprite.AtlasData).Remove(sprite);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the textures for all of the currently visible slices.
        /// </summary>
        private void LoadSlicesTextures()
        {
            // Returns early while the bundle is not loaded; LateUpdate calls again later.
            if (!m_AssetLoaderInstance.IsMenuBundleLoaded)
            {
                return;
            }

            for (int i = 0; i < m_Slices.Count; i++)
            {
                // A texture is loaded only for visible slices whose material has none, so repeated
                // passes do not load it twice.
                if (m_VisibleSlicesIndexes.Contains(i) &&
                    m_Slices[i].sharedMaterial.mainTexture == null)
                {
                    m_Slices[i].gameObject.SetActive(true);
                    string slicePath = string.Format(SLICE_PATH_FORMAT, (i + 1).ToString("00"));
                    var handle = m_AssetLoaderInstance.LoadMenuAsset<Texture2D>(slicePath);
                    m_TextureHandles.Add(handle);
                    handle.Load();
                    m_Slices[i].sharedMaterial.mainTexture = handle.Asset;

                    // The clones for slice i sit at 2i (the copy below) and 2i+1 (the copy above),
                    // so slice 3 uses indexes 6 and 7. Both clones must exist before they get the
                    // texture.
                    int highIndex = i * 2;
                    int lowIndex = highIndex + 1;
                    if(highIndex < m_ClampedSlices.Count && lowIndex < m_ClampedSlices.Count)
                    {
                        m_ClampedSlices[highIndex].sharedMaterial.mainTexture = handle.Asset;
                        m_ClampedSlices[highIndex].gameObject.SetActive(true);

                        m_ClampedSlices[lowIndex].sharedMaterial.mainTexture = handle.Asset;
                        m_ClampedSlices[lowIndex].gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the textures of all visible RoomObject instances that do not have them already.
        /// </summary>
        private void LoadRoomObjectsTextures()
        {
            if (!m_AssetLoaderInstance.IsMenuBundleLoaded)
            {
                return;
            }

            foreach (LandanoSprite visibleRoomObject in m_VisibleRoomObjects)
            {
                // Each visible sprite is enabled and recorded once in its atlas's user list, which
                // unloading uses as a count of users.
                visibleRoomObject.MeshRenderer.enabled = true;
                List<LandanoSprite> spritesWithMaterialAtlas = GetLandanoSpriteGroupForAtlas(visibleRoomObject.AtlasData);
                if (!spritesWithMaterialAtlas.Contains(visibleRoomObject))
                {
                    spritesWithMaterialAtlas.Add(visibleRoomObject);
                }

                // Sprites that share a copied material find the texture already set by the first
                // of them and load nothing.
                if (visibleRoomObject.MeshRenderer.sharedMaterial.mainTexture == null)
                {
                    string materialName = visibleRoomObject.AtlasData.SpriteDataList[visibleRoomObject.SpriteId].material;
                    IAssetHandle<Texture2D> handle = m_AssetLoaderInstance.LoadMenuAsset<Texture2D>(MaterialToTextureName(materialName));
                    m_TextureHandles.Add(handle);
                    handle.Load();
                    visibleRoomObject.MeshRenderer.sharedMaterial.mainTexture = handle.Asset;
                    // The texture is also set on the original material, found by a reverse lookup.
                    // First throws if the renderer's material is not a copy from the map, so the
                    // sprite must have been registered through AddRoomObject.
                    m_MaterialToSharedMaterialMap.First(x => x.Value == visibleRoomObject.MeshRenderer.sharedMaterial).Key.mainTexture = handle.Asset;
                }
            }
        }

        private List<LandanoSprite> GetLandanoSpriteGroupForAtlas(LandanoSpriteAtlasData atlasData)
        {
            // Creates a list the first time an atlas is requested, or replaces a null entry, so
            // callers always get a list back.
            if (!m_SpritesAtlasesReferences.ContainsKey(atlasData) || m_SpritesAtlasesReferences[atlasData] == null)
            {
                m_SpritesAtlasesReferences[atlasData] = new List<LandanoSprite>();
            }
            return m_SpritesAtlasesReferences[atlasData];
        }

        private string MaterialToTextureName(string materialName)
        {
            return string.Format(ATLAS_ASSET_DATABASE_PATH_FORMAT, materialName.Replace(MATERIAL_NAME_CLEAR_STRING, string.Empty));
        }

        /// <summary>
        /// Unloads the currently loaded textures for all of the slices that are no longer visible.
        /// </summary>
        private void UnloadUnusedSlicesTextures()
        {
            for (int i = 0; i < m_Slices.Count; i++)
            {
                // Only slices that are not visible and have a texture are unloaded. Their handle
                // is disposed and forgotten, the texture is detached, and the slice and both of
                // its clones are deactivated.
                if (!m_VisibleSlicesIndexes.Contains(i) &&
                    m_Slices[i].sharedMaterial.mainTexture != null)
                {
                    IAssetHandle<Texture2D> assetHandle = m_TextureHandles.Find(x => x.Asset == m_Slices[i].sharedMaterial.mainTexture);
                    if (assetHandle == null)
                    {
                        DCDebudge.LogErrorFormat("CYLAVEL.Menu", MISSING_HANDLE_ERROR_MSG_FORMAT, m_Slices[i].sharedMaterial.mainTexture);
                    }
                    else
                    {
                        assetHandle.Dispose();
                        m_TextureHandles.Remove(assetHandle);
                    }

                    m_Slices[i].sharedMaterial.mainTexture = null;
                    m_Slices[i].gameObject.SetActive(false);

                    int highIndex = i * 2;
                    int lowIndex = highIndex + 1;
                    if (highIndex < m_ClampedSlices.Count && lowIndex < m_ClampedSlices.Count)
                    {
                        m_ClampedSlices[highIndex].sharedMaterial.mainTexture = null;
                        m_ClampedSlices[highIndex].gameObject.SetActive(false);

                        m_ClampedSlices[lowIndex].sharedMaterial.mainTexture = null;
                        m_ClampedSlices[lowIndex].gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Unloads the currently loaded textures for all of the invisible RoomObject instances.
        /// </summary>
        private void UnloadUnusedRoomObjectsTextures()
        {
            foreach (LandanoSprite roomObject in m_InvisibleRoomObjects)
            {
                MeshRenderer spriteRenderer = roomObject.MeshRenderer;
                List<LandanoSprite> spritesWithMaterialAtlas = GetLandanoSpriteGroupForAtlas(roomObject.AtlasData);
                // The sprite leaves its atlas's user list first, and the texture is released only
                // if that leaves the list empty. For example, with two visible sprites on one
                // atlas, hiding one of them keeps the texture.
                spritesWithMaterialAtlas.Remove(roomObject);
                if (spriteRenderer.sharedMaterial.mainTexture != null && GetLandanoSpriteGroupForAtlas(roomObject.AtlasData).Count == 0)
                {
                    var oldtexture = spriteRenderer.sharedMaterial.mainTexture;
                    spriteRenderer.sharedMaterial.mainTexture = null;
                    // This clears the texture from the original material as well, mirroring what
                    // LoadRoomObjectsTextures set.
                    m_MaterialToSharedMaterialMap.First(x => x.Value == spriteRenderer.sharedMaterial).Key.mainTexture = null;
                    
                    IAssetHandle<Texture2D> assetHandle = m_TextureHandles.Find(x => x.Asset == oldtexture);
                    if (assetHandle == null)
                    {
                        DCDebudge.LogErrorFormat("CYLAVEL.Menu", MISSING_HANDLE_ERROR_MSG_FORMAT, oldtexture);
                    }
                    else
                    {
                        oldtexture = null;
                        assetHandle.Dispose();
                        m_TextureHandles.Remove(assetHandle);
                    }
                }
                // The renderer is disabled whether or not the texture was released.
                roomObject.MeshRenderer.enabled = false;
            }
        }

        private void DestroyCopiesOfMaterials()
        {
            // Slice materials other than m_InitialMaterial are the copies made in
            // InitializeSlices, and those are destroyed. Nothing is done here when no slice had a
            // material.
            if (m_InitialMaterial != null)
            {
                for (int i = 0; i < m_Slices.Count; i++)
                {
                    if (m_Slices[i].sharedMaterial != m_InitialMaterial)
                    {
                        GameObject.Destroy(m_Slices[i].sharedMaterial);
                    }
                }
            }

            // Each original material has its texture cleared, and each copy is destroyed.
            foreach (KeyValuePair<Material, Material> materialSharedMaterialPair in m_MaterialToSharedMaterialMap)
            {
                materialSharedMaterialPair.Key.mainTexture = null;
                GameObject.Destroy(materialSharedMaterialPair.Value);
            }
        }
        
        private void OnRoomObjectVisibilityChanged(bool isActive)
        {
            // Only activations set the flag; a deactivation leaves it unchanged.
            if (isActive)
            {
                m_SpriteWasEnabledSinceLastUpdate = true;
            }
        }

        /// <summary>
        /// An anchor Transform whose child sprites are registered in Awake. Its m_AssignedSprites
        /// list is filled at runtime.
        /// </summary>
        [Serializable]
        public class RoomObjectGroup
        {
            public Transform m_Transform;
            [HideInInspector, ReadOnly]
            public List<LandanoSprite> m_AssignedSprites = new List<LandanoSprite>();
        }

        private void CreateClampedSlice(int index, float side, Vector2 tiling, Vector2 offset)
        {
            MeshRenderer slice = m_Slices[index];

            GameObject bottomSlice = Instantiate(slice.gameObject);
            bottomSlice.transform.parent = slice.transform.parent;
            Vector3 newScale = bottomSlice.transform.localScale;
            newScale.y *= CLAMPED_SLICE_HEIGHT_RATIO;
            bottomSlice.transform.localScale = newScale;

            Vector3 newPosition = slice.transform.localPosition;
            // The clone is moved from the slice's centre by half the slice's height plus half its
            // own, so their edges meet. For a slice at y 0 that is 10 high, the bottom clone is 2
            // high and sits at y -6.
            newPosition.y += side * slice.transform.localScale.y / 2;
            newPosition.y += side * newScale.y / 2;
            bottomSlice.transform.localPosition = newPosition;

            MeshRenderer bottomRenderer = bottomSlice.GetComponent<MeshRenderer>();
            // The clone gets its own material copy, so its tiling and offset do not change the
            // slice.
            bottomRenderer.sharedMaterial = new Material(slice.sharedMaterial);
            bottomRenderer.sharedMaterial.mainTextureScale = tiling;
            bottomRenderer.sharedMaterial.mainTextureOffset = offset;

            m_ClampedSlices.Add(bottomRenderer);
        }
    }
}

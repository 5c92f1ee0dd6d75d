/*
 * Streams a scene's content in and out around a viewer by requesting each referenced material,
 * texture, mesh, collider mesh and audio clip through AssetManager and binding every asset to its
 * components as it arrives. Awake disables renderers, sets layer 31 objects aside and measures the
 * scene bounds. Start requests the sky objects, skybox and terrain layers. Nothing else loads
 * until a SetScene overload is called: Once mode then requests every object nearest first, and
 * BaseArea mode splits the bounds into a grid and reloads the viewer's cell and its neighbours
 * whenever the viewer changes cell. Requests share the static texture cache, each reference's
 * is_loaded flag and the cell counters, and one request per object reports back to count progress
 * and finish a batch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SceneInfo : MonoBehaviour
{
    /// <summary>
    /// Static, so every SceneInfo instance shares one handler. Each instance invokes it at most
    /// once, when the last request of its first finished batch arrives.
    /// </summary>
    public static SceneLoadDoneCallFunc OnSceneLoadDone = null;
    /// <summary>
    /// One grid cell of the scene bounds. It holds the references whose rects overlap it and up to
    /// eight adjacent cells.
    /// </summary>
    private class SceneArea
    {
        /// <summary>
        /// Raised each time the cell becomes the viewer's cell or one of its neighbours, and
        /// lowered when the viewer leaves a cell. At zero or below, the cell's objects become
        /// unload candidates.
        /// </summary>
        public int counter;
        public Rect rect;
        /// <summary>
        /// An object whose rect spans several cells is listed in each of them. Update removes the
        /// duplicates when it builds its load list.
        /// </summary>
        public List<GameObjectAssetReference> gameobject_list = new List<GameObjectAssetReference>();
        public List<SceneArea> neighbors = new List<SceneArea>();
    }

    /// <summary>
    /// Receives the request after it has bound its asset, so the handler can read the flags and the
    /// owning reference.
    /// </summary>
    public delegate void OnLoadLastDelegate(SceneAssetRequest asset_req);
    /// <summary>
    /// Holds one asset name of one game object. Every request of that object shares the same
    /// reference and binds whatever slot, mesh or clip matches the loaded asset's name.
    /// LoadGameObject gives flags and a callback to the last request it creates and to no other.
    /// </summary>
    public class SceneAssetRequest : IAssetEvent
    {
        private GameObjectAssetReference gameobject_ref;
        /// <summary>
        /// Stays null unless SetLoadCallBack is called, so the other requests of an object never
        /// report back.
        /// </summary>
        private OnLoadLastDelegate on_load_last_callback = null;

        /// <summary>
        /// Set by LoadGameObject on the last request it creates for the object.
        /// OnGameObjectRefAssetLoaded uses it to count that object once towards progress.
        /// </summary>
        public bool is_last_in_gameobject = false;
        /// <summary>
        /// Set only on the last request of the last object in a batch. Its arrival triggers static
        /// batching and completion.
        /// </summary>
        public bool is_last_in_batch = false;

        public SceneAssetRequest(GameObjectAssetReference gameobject_ref, string asset_name) : base(asset_name)
        {
            this.gameobject_ref = gameobject_ref;
        }
        public GameObjectAssetReference GameobjectRef {
            get {
                return gameobject_ref;
            }
        }

        public void SetLoadCallBack(OnLoadLastDelegate on_load_last_callback)
        {
            this.on_load_last_callback = on_load_last_callback;
        }

        public void MarkLastInGameObject()
        {
            is_last_in_gameobject = true;
        }
        public void MarkLastInBatch()
        {
            is_last_in_batch = true;
        }
        /// <summary>
        /// Static cache keyed by texture asset name and shared by all objects. A texture loaded
        /// before its material waits here until the material can bind it. UnLoadGameObject removes
        /// an object's entries when it releases those textures.
        /// </summary>
        internal static Dictionary<string, Texture> loaded_textures = new Dictionary<string, Texture>();

        /// <summary>
        /// Materials and their textures can arrive in any order. A texture that arrives before its
        /// material is kept and bound when the material arrives, and materials go onto the renderer
        /// only once every slot holds one.
        /// </summary>
        public override bool OnAssetLoad(Asset asset)
        {
            // Read once before the loops, because a material arrival fills a slot and can also
            // complete the renderer's material array.
            var _renderer = gameobject_ref.gameObject.GetComponent<Renderer>();
            Material _share_material = null;
            // Every slot is tested against the asset, so one material or texture name used in
            // several slots is bound to all of them.
            for (var i =0; i< gameobject_ref.sharedMaterial_refs.Count; i ++)
            {
                if(gameobject_ref.sharedMaterial_refs[i].asset_name == asset.asset_name)
                {
                    var material = asset.main_asset as Material;
                    gameobject_ref.sharedMaterial_refs[i].material = material;
                    _share_material = material;
                    // The shader is looked up again by the name stored on the reference, not kept
                    // from the loaded material.
                    _share_material.shader = Shader.Find(gameobject_ref.sharedMaterial_refs[i].shader);
                    // Binds textures that arrived before this material, using the cache. The
                    // `pending` test uses Unity's object truth check, so a destroyed texture left
                    // in the cache is skipped.
                    for (var k = 0; k < gameobject_ref.sharedMaterial_refs[i].textures_asset.Count; k++)
                    {
                        Texture pending;
                        if (loaded_textures.TryGetValue(gameobject_ref.sharedMaterial_refs[i].textures_asset[k], out pending) && pending)
                        {
                            material.SetTexture(gameobject_ref.sharedMaterial_refs[i].textures_propertie[k], pending);
                        }
                    }
                }

                // Runs for every slot whether or not the material branch matched, because the same
                // asset name is checked against both the material name and the texture list.
                for(var j=0; j< gameobject_ref.sharedMaterial_refs[i].textures_asset.Count; j ++)
                {
                    if(gameobject_ref.sharedMaterial_refs[i].textures_asset[j] == asset.asset_name)
                    {
                        var texture2d = asset.main_asset as Texture;
                        // Cached before binding, so a material that reaches this slot later still
                        // finds the texture.
                        loaded_textures[asset.asset_name] = texture2d;
                        // If the slot's material has not arrived yet, nothing is bound here. The
                        // material branch binds the texture from the cache when that material
                        // comes.
                        if (gameobject_ref.sharedMaterial_refs[i].material)
                        {
                            gameobject_ref.sharedMaterial_refs[i].material.SetTexture(gameobject_ref.sharedMaterial_refs[i].textures_propertie[j], texture2d);
                        }
                    }
                }
            }

            // Only true when this asset was one of the object's materials, so texture, mesh and
            // audio arrivals skip the renderer update.
            if (_share_material)
            {
                // Counts the filled slots. With three slots and two materials loaded, count is 2
                // and nothing is assigned. The third material brings count to 3, and the whole
                // array is pushed in slot order.
                var count = 0;
                for (var j = 0; j < gameobject_ref.sharedMaterial_refs.Count; j++)
                {
                    if (gameobject_ref.sharedMaterial_refs[j].material)
                    {
                        count++;
                    }
                }
                if (count == gameobject_ref.sharedMaterial_refs.Count)
                {
                    var materials = new Material[gameobject_ref.sharedMaterial_refs.Count];
                    for (var j = 0; j < gameobject_ref.sharedMaterial_refs.Count; j++)
                    {
                        materials[j] = gameobject_ref.sharedMaterial_refs[j].material;
                    }
                    _renderer.sharedMaterials = materials;
                    // Slot 0 is also assigned as the single shared material.
                    _renderer.sharedMaterial = materials[0];
                }

                // Enables the renderer on any material arrival, even before every slot is filled.
                // CollectionSceneData and UnLoadGameObject are what disable it.
                if (_renderer)
                {
                    _renderer.enabled = true;
                }
                
            }


            // Each collider reference whose asset name matches gets the mesh. It is set on the
            // collider and also recorded on the reference.
            for (var i=0; i< gameobject_ref.meshCollider_refs.Count; i ++)
            {
                if(gameobject_ref.meshCollider_refs[i].asset_name == asset.asset_name)
                {
                    var temp = gameobject_ref.meshCollider_refs[i];
                    var mesh = asset.main_asset as Mesh;
                    gameobject_ref.meshCollider_refs[i].collider.sharedMesh = mesh;
                    temp.mesh = mesh;
                }
            }

            // The mesh reference is optional, so the null check stops objects without one from
            // throwing.
            if (gameobject_ref.mesh_ref != null)
            {
                if (gameobject_ref.mesh_ref.asset_name == asset.asset_name)
                {
                    var temp = gameobject_ref.mesh_ref;
                    var mesh = asset.main_asset as Mesh;
                    gameobject_ref.mesh_ref.filter.sharedMesh = mesh;
                    temp.mesh = mesh;
                }
            }
            // Same binding as the mesh filter, applied to the skinned renderer's shared mesh.
            if(gameobject_ref.shinnedMesh_ref != null)
            {
                if (gameobject_ref.shinnedMesh_ref.asset_name == asset.asset_name)
                {
                    var temp = gameobject_ref.shinnedMesh_ref;
                    var mesh = asset.main_asset as Mesh;
                    gameobject_ref.shinnedMesh_ref.renderer.sharedMesh = mesh;
                    temp.mesh = mesh;
                }
            }

            // A matching clip is assigned and played at once.
            for (var i=0; i< gameobject_ref.audio_refs.Count; i ++)
            {
                if(gameobject_ref.audio_refs[i].asset_name == asset.asset_name)
                {
                    var temp = gameobject_ref.audio_refs[i];
                    var clip = asset.main_asset as AudioClip;
                    gameobject_ref.audio_refs[i].source.clip = clip;
                    temp.clip = clip;
                    // Volume comes from the audio manager only after Control reports the game has
                    // begun; before that the clip plays at 0.
                    gameobject_ref.audio_refs[i].source.volume = Control.isHadBeginGame ? Control.audioManager.soundVolume : 0f;
                    gameobject_ref.audio_refs[i].source.Play();

                }
            }
            // Runs after every binding above, so the handler sees the object with this asset
            // already applied.
            if (on_load_last_callback != null)
            {
                on_load_last_callback(this);
            }

            // Returns true for any asset, matched or not.
            return true;
        }

        /// <summary>
        /// A failed load binds nothing and does not call the callback. If the failed request was
        /// the reporting one, its object is never counted and its batch is never finished.
        /// </summary>
        public override void OnAssetLoadFailed(string error)
        {
        }
    }

    /// <summary>
    /// Splat textures and normal maps are written into shared SplatPrototype objects. Every request
    /// carries the whole array, and the one that completes the set pushes it to the terrain.
    /// </summary>
    class TerrainSplatsRequest : IAssetEvent
    {
        /// <summary>
        /// The terrain whose layer names decide which assets this request matches and when the set
        /// is complete.
        /// </summary>
        private TerrainReference terrain_ref;
        /// <summary>
        /// The single prototype this request fills, whichever of its texture or normal map arrives.
        /// </summary>
        private SplatPrototype dest_splat;
        /// <summary>
        /// The whole prototype array shared by every request of one terrain. The request that sees
        /// it complete assigns it.
        /// </summary>
        private SplatPrototype[] dest_splats;
        public TerrainSplatsRequest(TerrainReference terrain_ref, string asset_name, SplatPrototype dest_splat, SplatPrototype[] dest_splats) : base(asset_name)
        {
            this.terrain_ref = terrain_ref;
            this.dest_splat = dest_splat;
            this.dest_splats = dest_splats;
        }

        /// <summary>
        /// A layer counts as done when each non-empty asset name it lists has its texture loaded.
        /// With two layers where only the first has a normal map, three arrivals complete the set.
        /// </summary>
        private bool IsSplatsComplete()
        {
            for (var i = 0; i < dest_splats.Length; i++)
            {
                if (!string.IsNullOrEmpty(terrain_ref.textures[i].texture_asset) && dest_splats[i].texture == null)
                    return false;
                if (!string.IsNullOrEmpty(terrain_ref.textures[i].normalMap_asset) && dest_splats[i].normalMap == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// FindIndex only tests whether the name is listed anywhere. The target is always
        /// dest_splat, so the position found is not used.
        /// </summary>
        public override bool OnAssetLoad(Asset asset)
        {
            // Reports whether this arrival matched a normal map or texture name, or completed the
            // set.
            var rt = false;
            int index = terrain_ref.textures.FindIndex(delegate (TerrainTexture item)
            {
                return item.normalMap_asset == asset.asset_name;
            });
            if (index > -1)
            {
                dest_splat.normalMap = asset.main_asset  as Texture2D;
                rt = true;
            }
            index = terrain_ref.textures.FindIndex(delegate (TerrainTexture item)
            {
                return item.texture_asset == asset.asset_name;
            });
            if (index > -1)
            {
                dest_splat.texture = asset.main_asset as Texture2D;
                rt = true;
            }

            // This runs once every texture and normal map of a terrain has arrived. The placeholder
            // prototypes are swapped for the real ones, and the splat weights are rebuilt from the alpha map.
            if (dest_splats != null && IsSplatsComplete())
            {
                // The previous prototypes are kept so their textures can be destroyed once the
                // real array is assigned.
                var origin_splats = terrain_ref.terrain.terrainData.splatPrototypes;
                terrain_ref.terrain.terrainData.splatPrototypes = dest_splats;

                for (int i = 0; i < origin_splats.Length; i++)
                {
                    DestroyImmediate(origin_splats[i].texture);
                }

                if (terrain_ref.alpha_map)
                {
                    // The alpha map's RGBA channels supply at most four layer weights. With six
                    // layers, layers 0 to 3 come from r, g, b and a, and layers 4 and 5 stay 0.
                    var splatmap_length = Mathf.Min(terrain_ref.textures.Count, 4);
                    // Sized from the alpha map's pixel dimensions, with one weight slice per
                    // terrain layer.
                    float[,,] alpha_data = new float[terrain_ref.alpha_map.width, terrain_ref.alpha_map.height, terrain_ref.textures.Count];
                    for (int i = 0; i < alpha_data.GetLength(0); i++)
                    {
                        for (int j = 0; j < alpha_data.GetLength(1); j++)
                        {
                            var pix = terrain_ref.alpha_map.GetPixel(i, j);
                            if (splatmap_length > 0) alpha_data[i, j, 0] = pix.r;
                            if (splatmap_length > 1) alpha_data[i, j, 1] = pix.g;
                            if (splatmap_length > 2) alpha_data[i, j, 2] = pix.b;
                            if (splatmap_length > 3) alpha_data[i, j, 3] = pix.a;
                        }
                    }
                    // Written from the terrain's alphamap origin, replacing weights over the
                    // array's extent.
                    terrain_ref.terrain.terrainData.SetAlphamaps(0, 0, alpha_data);
                }

                rt = true;
            }
            // False only when the asset matched neither list and did not complete the set.
            return rt;
        }

        public override void OnAssetLoadFailed(string error)
        {
        }
    }


    /// <summary>
    /// Detail textures fill their own prototype. Every request carries the whole array and assigns
    /// it to terrainData, so the last arrival leaves every texture in place.
    /// </summary>
    class TerrainDetailsRequest : IAssetEvent
    {
        /// <summary>
        /// The terrain whose data receives the detail array.
        /// </summary>
        private TerrainReference terrain_ref;
        /// <summary>
        /// The one prototype this request's texture belongs to.
        /// </summary>
        private DetailPrototype dest_detail;
        /// <summary>
        /// The array shared by every detail request of the terrain.
        /// </summary>
        private DetailPrototype[] dest_details;

        public TerrainDetailsRequest(TerrainReference terrain_ref, string asset_name, DetailPrototype dest_detail, DetailPrototype[] dest_details) : base(asset_name)
        {
            this.terrain_ref = terrain_ref;
            this.dest_detail = dest_detail;
            this.dest_details = dest_details;
        }

        /// <summary>
        /// Any loaded asset is taken as this request's texture, with no name check. The whole
        /// shared array is then reassigned, so the terrain picks up the prototype just filled.
        /// </summary>
        public override bool OnAssetLoad(Asset asset)
        {
            if (dest_detail != null)
            {
                dest_detail.prototypeTexture = asset.main_asset as Texture2D;
            }

            if (dest_details != null)
            {
                terrain_ref.terrain.terrainData.detailPrototypes = dest_details;
            }

            return true;
        }

        public override void OnAssetLoadFailed(string error)
        {
        }
    }

    /// <summary>
    /// Backs one request for the skybox material and one per texture. All of them share one
    /// MaterialReference, so whichever arrives binds through it.
    /// </summary>
    class SkyboxRequest : IAssetEvent
    {
        private MaterialReference skybox;
        public SkyboxRequest(MaterialReference skybox, string asset_name) : base(asset_name)
        {
            this.skybox = skybox;
        }
        public override bool OnAssetLoad(Asset asset)
        {


            // On the material's arrival, its shader is looked up again by the stored shader name.
            if(skybox.asset_name == asset.asset_name)
            {
                skybox.material = asset.main_asset as Material;
                skybox.material.shader = Shader.Find(skybox.shader);
            }
            // A texture is bound only if the material is already present. There is no cache here
            // like the one SceneAssetRequest uses.
            for(var i=0; i< skybox.textures_asset.Count;i ++)
            {
                if(skybox.textures_asset[i] == asset.asset_name)
                {
                    var texture = asset.main_asset as Texture;
                    if (skybox.material)
                    {
                        skybox.material.SetTexture(skybox.textures_propertie[i], texture);
                    }
                }
            }
            // Reapplied on every arrival once the material exists, so textures bound later show on
            // the active skybox.
            if (skybox.material)
            {
                RenderSettings.skybox = skybox.material;
            }

            return true;
        }

        public override void OnAssetLoadFailed(string error)
        {
        }
    }

    /// <summary>
    /// Indexed [row][col]. Rows run along world z and columns along world x, as GetArea computes
    /// them.
    /// </summary>
    private List<List<SceneArea>> runtime_scene_area = new List<List<SceneArea>>();
    public MaterialReference sky_box_data;
    /// <summary>
    /// Objects on layer 31, requested from Start. They are left out of the bounds and do not count
    /// towards loaded_count.
    /// </summary>
    private List<GameObjectAssetReference> sky_gameobjects = new List<GameObjectAssetReference>();
    /// <summary>
    /// Each terrain gets its splat and detail textures requested in Start and released in
    /// OnDestroy.
    /// </summary>
    public List<TerrainReference> terrain_ref_data;
    /// <summary>
    /// Every streamable object. It is sorted in place by distance in Once mode and split across
    /// cells in BaseArea mode.
    /// </summary>
    public List<GameObjectAssetReference> original_scene_data;
    /// <summary>
    /// xMin and yMin start at float.MaxValue so the first object's minimum replaces them. xMax and
    /// yMax start at MaxValue plus MinValue, which is 0, and grow from there.
    /// </summary>
    private Rect scene_rect_size = new Rect(float.MaxValue,
            float.MaxValue,
            float.MinValue,
            float.MinValue);
    private SceneLoadMode load_mode;
    /// <summary>
    /// A 2×2 placeholder created in Awake. Placeholder splat prototypes point to it until the real
    /// textures arrive.
    /// </summary>
    private Texture2D splat_texture;
    /// <summary>
    /// Column and row counts, set by SplitArea. They stay 0 when no grid was built.
    /// </summary>
    private int scene_area_col = 0;
    private int scene_area_row = 0;
    /// <summary>
    /// Cell edge length in world units, replaced by the value given to SetScene.
    /// </summary>
    private float area_size = 150;
    private Transform viewer;
    private Vector3 viewer_position;
    /// <summary>
    /// Starting at -10 lets the first BaseArea check pass at once: at Time.time 0, 0 minus -10 is
    /// 10, which is more than 5.
    /// </summary>
    private float time_to_cal = -10;
    private bool is_started = false;
    /// <summary>
    /// Stops Once mode from requesting everything again on later frames.
    /// </summary>
    private bool is_load_all = false;
    /// <summary>
    /// Number of objects requested in the latest batch. Progress divides by it.
    /// </summary>
    private int need_load_count = 0;
    /// <summary>
    /// Raised once per non-sky object whose reporting request arrives.
    /// </summary>
    private int loaded_count = 0;
    private bool is_done = false;
    /// <summary>
    /// Limits OnSceneLoadDone to the first batch this instance finishes.
    /// </summary>
    private bool is_first_batch = true;
    /// <summary>
    /// Example: 5 of 20 objects reported gives 0.25. It returns 0 instead of dividing when nothing
    /// was requested.
    /// </summary>
    public float Progress
    {
        get
        {
            return need_load_count > 0 ? (float)loaded_count / (float)need_load_count : 0;
        }
    }
    /// <summary>
    /// True when a batch's last reporting request has arrived, or when a BaseArea step had nothing
    /// new to load.
    /// </summary>
    public bool isDone
    {
        get
        {
            return is_done;
        }
    }
    public Transform Viewer {
        get {
            return viewer;
        }
    }
    /// <summary>
    /// The cell the viewer stood in at the last recalculation. Its counter and its neighbours'
    /// counters are lowered when the viewer leaves it.
    /// </summary>
    SceneArea left_area;

    #region Logic

    /// <summary>
    /// Maps world x and z, measured from the scene minimum, to a cell. With xMin -100, a cell size
    /// of 150 and x 260: (260+100)/150 = 2.4, so column 2. Positions outside the bounds clamp to an
    /// edge cell.
    /// </summary>
    private SceneArea GetArea(Vector3 pos)
    {
        var _pos = new Vector2(pos.x - scene_rect_size.xMin, pos.z - scene_rect_size.yMin);
        var col = Mathf.Clamp((int) (_pos.x / area_size), 0, scene_area_col - 1);
        var row = Mathf.Clamp((int) (_pos.y / area_size), 0, scene_area_row - 1);

        // When no grid exists, the count is 0 and the clamp's upper bound is -1, so the index
        // falls outside and null is returned.
        if (col < 0 || col >= scene_area_col || row < 0 || row >= scene_area_row)
        {
            return null;
        }
        else
        {
            return runtime_scene_area[row][col];
        }
    }

    /// <summary>
    /// Must run before SplitArea, which sizes the grid from the bounds measured here.
    /// </summary>
    void CollectionSceneData()
    {
        Vector3[] quads = new Vector3[8];
        Vector3 offset = Vector3.zero;
        for (int i = 0; i < original_scene_data.Count; i++)
        {
            // Layer 31 objects are set aside before the renderer step, so their renderers stay
            // enabled and their rects do not widen the bounds.
            if (original_scene_data[i].gameObject.layer == 31)
            {
                sky_gameobjects.Add(original_scene_data[i]);
                continue;
            }

            // Every renderer is hidden until a material arrives and SceneAssetRequest enables it
            // again.
            var renderer_comp = original_scene_data[i].gameObject.GetComponents<Renderer>();
            if (renderer_comp.Length > 0)
            {
                for (int j = 0; j < renderer_comp.Length; j++)
                {
                    renderer_comp[j].enabled = false;
                }
            }


            // Each edge grows independently, so the result is the union of all object rects.
            if (original_scene_data[i].rect.xMin < scene_rect_size.xMin)
            {
                scene_rect_size.xMin = original_scene_data[i].rect.xMin;
            }
            if (original_scene_data[i].rect.yMin < scene_rect_size.yMin)
            {
                scene_rect_size.yMin = original_scene_data[i].rect.yMin;
            }
            if (original_scene_data[i].rect.xMax > scene_rect_size.xMax)
            {
                scene_rect_size.xMax = original_scene_data[i].rect.xMax;
            }
            if (original_scene_data[i].rect.yMax > scene_rect_size.yMax)
            {
                scene_rect_size.yMax = original_scene_data[i].rect.yMax;
            }
        }
    }

    /// <summary>
    /// The grid is rounded up to cover the bounds. A width of 400 with size 150 gives ceil(2.67) =
    /// 3 columns, so the last column extends 50 units past the bounds.
    /// </summary>
    void SplitArea(float size)
    {
        // With no objects, no grid is built, and GetArea then returns null for every position.
        if (original_scene_data.Count == 0)
        {
            return;
        }
        float deltaTime = Time.realtimeSinceStartup;
        scene_area_col = Mathf.CeilToInt(scene_rect_size.width / size);
        scene_area_row = Mathf.CeilToInt(scene_rect_size.height / size);
        for (int i = 0; i < scene_area_row; i++)
        {
            List<SceneArea> temp_sceneLine = new List<SceneArea>();
            runtime_scene_area.Add(temp_sceneLine);
            for (int j = 0; j < scene_area_col; j++)
            {
                var area = new SceneArea();
                // Cells are laid out row by row from the scene minimum. Row i and column j start
                // at yMin plus i times size and xMin plus j times size.
                area.rect = new Rect(scene_rect_size.xMin + j * size,
                                scene_rect_size.yMin + i * size,
                                size,
                                size);
                temp_sceneLine.Add(area);
            }
        }
        // The second pass fills contents and neighbours, and it needs every cell to exist first.
        for (int i = 0; i < scene_area_row; i++)
        {
            for (int j = 0; j < scene_area_col; j++)
            {
                SceneArea area = runtime_scene_area[i][j];
                for (int k = 0; k < original_scene_data.Count; k++)
                {
                    // Each object is tested against each cell, so an object spanning a boundary
                    // lands in several cells.
                    if (area.rect.Overlaps(original_scene_data[k].rect))
                    {
                        area.gameobject_list.Add(original_scene_data[k]);
                    }
                }

                // Links up to eight surrounding cells. Corner cells get three neighbours and edge
                // cells get five.
                if (i - 1 >= 0)
                {
                    area.neighbors.Add(runtime_scene_area[i - 1][j]);
                    if (j - 1 >= 0)
                    {
                        area.neighbors.Add(runtime_scene_area[i - 1][j - 1]);
                    }
                    if (j + 1 < scene_area_col)
                    {
                        area.neighbors.Add(runtime_scene_area[i - 1][j + 1]);
                    }
                }
                if (i + 1 < scene_area_row)
                {
                    area.neighbors.Add(runtime_scene_area[i + 1][j]);
                    if (j - 1 >= 0)
                    {
                        area.neighbors.Add(runtime_scene_area[i + 1][j - 1]);
                    }
                    if (j + 1 < scene_area_col)
                    {
                        area.neighbors.Add(runtime_scene_area[i + 1][j + 1]);
                    }
                }
                if (j - 1 >= 0)
                {
                    area.neighbors.Add(runtime_scene_area[i][j - 1]);
                }
                if (j + 1 < scene_area_col)
                {
                    area.neighbors.Add(runtime_scene_area[i][j + 1]);
                }
            }
        }

    }


    /// <summary>
    /// Runs before Start, so the sky list and bounds are ready when Start and SetScene use them.
    /// </summary>
    void Awake()
    {
        // Created here because LoadTerrainTexture, called from Start, assigns it to placeholder
        // prototypes.
        splat_texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        CollectionSceneData();
    }
    // Use this for initialization
    public void Start()
    {
        // Sky objects are passed false for the batch flag, so they never finish a batch or raise
        // OnSceneLoadDone.
        for (int k = 0; k < sky_gameobjects.Count; k++)
        {
            LoadGameObject(sky_gameobjects[k],
                false);
        }

        if (sky_box_data != null)
        {
            LoadSkybox(sky_box_data);
        }

        if(terrain_ref_data != null && terrain_ref_data.Count > 0)
        {
            for(int l=0; l< terrain_ref_data.Count; l++)
            {
                LoadTerrainTexture(terrain_ref_data[l]);
                LoadTerrainDetail(terrain_ref_data[l]);
            }
            
        }
    }


    /// <summary>
    /// Starts loading from a fixed position with no viewer to follow. Once mode sorts objects
    /// nearest first; any other mode builds the grid. Update does nothing until this or the other
    /// overload sets is_started.
    /// </summary>
    public void SetScene(Vector3 born_pos, SceneLoadMode loadMode = SceneLoadMode.BaseArea, float area_size = 150.0f)
    {
        viewer_position = born_pos;
        load_mode = loadMode;
        this.area_size = area_size;
        if (loadMode == SceneLoadMode.Once)
        {
            original_scene_data.Sort(Comparison);
        }
        else
        {
            SplitArea(area_size);
        }
        is_started = true;
    }


    /// <summary>
    /// Like the position overload, but it keeps the transform so BaseArea mode follows the viewer
    /// every frame.
    /// </summary>
    public void SetScene(Transform viewer, SceneLoadMode loadMode = SceneLoadMode.BaseArea, float area_size = 150.0f)
    {
        this.viewer = viewer;
        viewer_position = viewer.position;
        load_mode = loadMode;
        this.area_size = area_size;
        if (loadMode == SceneLoadMode.Once)
        {
            original_scene_data.Sort(Comparison);
        }
        else
        {
            SplitArea(area_size);
        }
        is_started = true;
    }

    /// <summary>
    /// Compares squared distances to viewer_position. This skips the square root and keeps the same
    /// order.
    /// </summary>
    public int Comparison(GameObjectAssetReference go1, GameObjectAssetReference go2)
    {
        float dis_go1 = (go1.gameObject.transform.position - viewer_position).sqrMagnitude;
        float dis_go2 = (go2.gameObject.transform.position - viewer_position).sqrMagnitude;
        return dis_go1.CompareTo(dis_go2);
    }

    // Update is called once per frame
    public void Update()
    {
        if (!is_started)
        {
            return;
        }
        switch (load_mode)
        {
            // Requests every object in distance order once. Only the last one in the list is
            // flagged to finish the batch.
            case SceneLoadMode.Once:
                {
                    if (!is_load_all)
                    {
                        for (int i = 0; i < original_scene_data.Count; i++)
                        {
                            LoadGameObject(original_scene_data[i],
                                i == original_scene_data.Count - 1);
                        }
                        // The counters are reset after the requests are issued. Progress then
                        // rises as reporting requests arrive.
                        loaded_count = 0;
                        need_load_count = original_scene_data.Count;
                        is_done = false;
                        is_load_all = true;
                    }
                }
                break;
            case SceneLoadMode.BaseArea:
                {
                    // Tracks a live viewer every frame, even between recalculations.
                    if (viewer)
                        viewer_position = viewer.position;
                    // Recalculates at most once every five seconds after a cell change.
                    // time_to_cal only moves when the viewer enters a new cell, so while it stays
                    // put the check runs every frame.
                    if (Time.time - time_to_cal > 5)
                    {
                        SceneArea cur_needArea = GetArea(viewer_position);
                        // No change when the viewer is still in the last cell or no grid exists.
                        if (cur_needArea == null || cur_needArea == left_area)
                        {
                            return;
                        }

                        // The wanted set is the current cell plus its neighbours, with objects
                        // shared between cells added once.
                        List<GameObjectAssetReference> cur_need_load_list = new List<GameObjectAssetReference>();
                        for (int i = 0; i < cur_needArea.gameobject_list.Count; i++)
                        {
                            if (!cur_need_load_list.Exists(delegate (GameObjectAssetReference item)
                            {
                                return item == cur_needArea.gameobject_list[i];
                            }))
                            {
                                cur_need_load_list.Add(cur_needArea.gameobject_list[i]);
                            }
                        }
                        // Counters mark cells as wanted. Moving from cell A to neighbour B raises
                        // B and its neighbours, A included, so A becomes 2 and then drops back to
                        // 1 below, and A is kept.
                        cur_needArea.counter++;
                        for (int i = 0; i < cur_needArea.neighbors.Count; i++)
                        {
                            SceneArea neighbor = cur_needArea.neighbors[i];
                            for (int j = 0; j < neighbor.gameobject_list.Count; j++)
                            {
                                if (!cur_need_load_list.Exists(delegate (GameObjectAssetReference item)
                                {
                                    return item == neighbor.gameobject_list[j];
                                }))
                                {
                                    cur_need_load_list.Add(neighbor.gameobject_list[j]);
                                }
                            }
                            neighbor.counter++;
                        }


                        // Only cells tied to the previous area can be released. A cell whose
                        // counter falls to zero has its objects unloaded unless the new wanted set
                        // still holds them.
                        List<GameObjectAssetReference> need_unload_list = new List<GameObjectAssetReference>();
                        if (left_area != null)
                        {
                            
                            for (int i = 0; i < left_area.neighbors.Count; i++)
                            {
                                SceneArea neighbor = left_area.neighbors[i];
                                neighbor.counter--;
                                if (neighbor.counter <= 0)
                                {
                                    for (int j = 0; j < neighbor.gameobject_list.Count; j++)
                                    {
                                        if (!cur_need_load_list.Exists(delegate (GameObjectAssetReference item)
                                        {
                                            return item == neighbor.gameobject_list[j];
                                        }))
                                        {
                                            need_unload_list.Add(neighbor.gameobject_list[j]);
                                        }
                                    }
                                }
                            }
                            left_area.counter--;
                            if (left_area.counter <= 0)
                            {
                                for (int i = 0; i < left_area.gameobject_list.Count; i++)
                                {
                                    if (!cur_need_load_list.Exists(delegate (GameObjectAssetReference item)
                                    {
                                        return item == left_area.gameobject_list[i];
                                    }))
                                    {
                                        need_unload_list.Add(left_area.gameobject_list[i]);
                                    }
                                }

                            }
                        }


                        // remove items loaded
                        cur_need_load_list.RemoveAll(delegate (GameObjectAssetReference item)
                        {
                            return item.is_loaded == true;
                        });

                        need_load_count = cur_need_load_list.Count;
                        for (int i = 0; i < need_load_count; i++)
                        {
                            LoadGameObject(cur_need_load_list[i],
                                i == need_load_count - 1);
                        }
                        // With nothing new to load, the step is done at once. Otherwise the last
                        // request's callback sets is_done.
                        is_done = need_load_count <= 0;

                        for (int i = 0; i < need_unload_list.Count; i++)
                        {
                            // Skips candidates already released, so an asset is not unloaded
                            // twice.
                            if (need_unload_list[i].is_loaded)
                            {
                                UnLoadGameObject(need_unload_list[i]);
                            }
                        }
                        left_area = cur_needArea;
                        time_to_cal = Time.time;

                    }
                }
                break;
            default:
                break;
        }
    }
    #endregion
    #region  Load and Unload

    private void LoadSkybox(MaterialReference skybox)
    {
        // One request for the material and one for each texture, all from the same directory.
        AssetManager.Instance.LoadAsset(new SkyboxRequest(skybox, skybox.asset_name), Resource.S_DIR + "sc/");
        for (var i = 0; i < skybox.textures_asset.Count; i++)
        {

            var request = new SkyboxRequest(skybox, skybox.textures_asset[i]);
            AssetManager.Instance.LoadAsset(request, Resource.S_DIR + "sc/");
        }
    }

    /// <summary>
    /// Releases the textures first, then the material.
    /// </summary>
    private void UnLoadSkybox(MaterialReference skybox)
    {
        for (var i = 0; i < skybox.textures_asset.Count; i++)
        {
            AssetManager.Instance.UnLoadAsset(skybox.textures_asset[i]);
        }
        AssetManager.Instance.UnLoadAsset(skybox.asset_name,true);
    }

    /// <summary>
    /// Placeholder prototypes are assigned first so the terrain already has the right layer count.
    /// The real prototypes are collected separately and attached once every requested texture has arrived.
    /// </summary>
    private void LoadTerrainTexture(TerrainReference terrain_ref)
    {
        if(terrain_ref.textures.Count > 0)
        {
            
            var splats = new SplatPrototype[terrain_ref.textures.Count];
            for (var i = 0; i < splats.Length; i++)
            {
                splats[i] = new SplatPrototype();
                splats[i].texture = splat_texture;
            }
            terrain_ref.terrain.terrainData.splatPrototypes = splats;
            // The real prototypes start with null textures so IsSplatsComplete waits for them.
            // Tile size and offset are copied from the terrain reference.
            var new_splats = new SplatPrototype[terrain_ref.textures.Count];
            for (var i = 0; i < new_splats.Length; i++)
            {
                new_splats[i] = new SplatPrototype();
                new_splats[i].tileOffset = terrain_ref.textures[i].tileOffset;
                new_splats[i].tileSize = terrain_ref.textures[i].tileSize;
                new_splats[i].texture = null;
                new_splats[i].normalMap = null;
                
                // The normal map and the colour texture get separate requests. Both target the
                // same prototype.
                if (terrain_ref.textures[i].normalMap_asset != null && terrain_ref.textures[i].normalMap_asset.Length > 0)
                {
                    var request = new TerrainSplatsRequest(terrain_ref, terrain_ref.textures[i].normalMap_asset, new_splats[i], new_splats);
                    AssetManager.Instance.LoadAsset(request, Resource.S_DIR + "sc/");
                }
                if (terrain_ref.textures[i].texture_asset != null && terrain_ref.textures[i].texture_asset.Length > 0)
                {
                    // Every request carries the whole array. Layers with no texture asset are
                    // not waited for.
                    var request = new TerrainSplatsRequest(terrain_ref, terrain_ref.textures[i].texture_asset, new_splats[i], new_splats);
                    AssetManager.Instance.LoadAsset(request, Resource.S_DIR + "sc/");
                }
            }
        }
    }

    /// <summary>
    /// Builds every detail prototype from its description and requests each texture. Each arrival
    /// reassigns the shared array.
    /// </summary>
    private void LoadTerrainDetail(TerrainReference terrain_ref)
    {
        if (terrain_ref.details.Count > 0)
        {


            var details = new DetailPrototype[terrain_ref.details.Count];
            for (var i=0; i< terrain_ref.details.Count; i ++)
            {
                details[i] = TerrainDetails.ToDetailPrototype(terrain_ref.details[i]);
                // Every detail's request carries the whole array, so the detail prototypes are
                // assigned again as each texture arrives.
                var request = new TerrainDetailsRequest(terrain_ref, terrain_ref.details[i].prototypeTexture_asset, details[i], details);
                AssetManager.Instance.LoadAsset(request, Resource.S_DIR + "sc/");
            }

            
        }

    }

    /// <summary>
    /// Releases both asset names of every splat layer.
    /// </summary>
    private void UnLoadTerrainTexture(TerrainReference terrain_ref)
    {
        if(terrain_ref.textures.Count > 0)
        {
            for(var i=0; i< terrain_ref.textures.Count; i++)
            {
                AssetManager.Instance.UnLoadAsset(terrain_ref.textures[i].texture_asset);
                AssetManager.Instance.UnLoadAsset(terrain_ref.textures[i].normalMap_asset);
            }
        }
    }

    /// <summary>
    /// Releases the texture of each detail prototype.
    /// </summary>
    private void UnLoadTerrainDetail(TerrainReference terrain_ref)
    {
        if (terrain_ref.details.Count > 0)
        {
            for (var i = 0; i < terrain_ref.details.Count; i++)
            {
                AssetManager.Instance.UnLoadAsset(terrain_ref.details[i].prototypeTexture_asset);
            }
        }
    }

    /// <summary>
    /// Creates a request for every asset the object uses: materials with their textures, collider
    /// meshes, the mesh and skinned mesh when their component exists, and audio clips.
    /// </summary>
    private void LoadGameObject(GameObjectAssetReference gameobject_ref, bool is_current_batch_last = false)
    {
        SceneAssetRequest request = null;
        for (int i = 0; i < gameobject_ref.sharedMaterial_refs.Count; i++)
        {
            request = new SceneAssetRequest(gameobject_ref, gameobject_ref.sharedMaterial_refs[i].asset_name);
            AssetManager.Instance.LoadAsset(request, Resource.S_DIR + "sc/");

            for(var j =0; j< gameobject_ref.sharedMaterial_refs[i].textures_asset.Count; j++)
            {
                request = new SceneAssetRequest(gameobject_ref, gameobject_ref.sharedMaterial_refs[i].textures_asset[j]);
                AssetManager.Instance.LoadAsset(request, Resource.S_DIR + "sc/");
            }
        }

        for (int i = 0; i < gameobject_ref.meshCollider_refs.Count; i++)
        {
            request = new SceneAssetRequest(gameobject_ref, gameobject_ref.meshCollider_refs[i].asset_name);
            AssetManager.Instance.LoadAsset(request, Resource.S_DIR + "sc/");
        }
        if(gameobject_ref.mesh_ref != null && gameobject_ref.mesh_ref.filter)
        {

            request = new SceneAssetRequest(gameobject_ref, gameobject_ref.mesh_ref.asset_name);
            AssetManager.Instance.LoadAsset(request, Resource.S_DIR + "sc/");
        }

        if(gameobject_ref.shinnedMesh_ref != null && gameobject_ref.shinnedMesh_ref.renderer)
        {
            request = new SceneAssetRequest(gameobject_ref, gameobject_ref.shinnedMesh_ref.asset_name);
            AssetManager.Instance.LoadAsset(request, Resource.S_DIR + "sc/");
        }

        for (int i = 0; i < gameobject_ref.audio_refs.Count; i++)
        {
            request = new SceneAssetRequest(gameobject_ref, gameobject_ref.audio_refs[i].asset_name);
            AssetManager.Instance.LoadAsset(request, Resource.S_DIR + "sc/");
        }

        // `request` holds the last request created, so that request is the only one that reports
        // back for the object.
        request.MarkLastInGameObject();
        if (is_current_batch_last)
        {
            request.MarkLastInBatch();
        }
        request.SetLoadCallBack(OnGameObjectRefAssetLoaded);
        // Set when the requests are issued, not when the assets arrive. Update's filter therefore
        // skips objects still loading.
        gameobject_ref.is_loaded = true;
    }

    /// <summary>
    /// Releases the object's audio, meshes, colliders, textures and materials, and hides its
    /// renderer until the next load enables it.
    /// </summary>
    private void UnLoadGameObject(GameObjectAssetReference gameobject_ref)
    {
        for (int i = 0; i < gameobject_ref.audio_refs.Count; i++)
        {
            gameobject_ref.audio_refs[i].Clear();
            AssetManager.Instance.UnLoadAsset(gameobject_ref.audio_refs[i].asset_name);
        }
        if (gameobject_ref.gameObject)
        {
            var renderer_component = gameobject_ref.gameObject.GetComponent<Renderer>();
            if (renderer_component)
                renderer_component.enabled = false;
        }
        if (gameobject_ref.shinnedMesh_ref != null && gameobject_ref.shinnedMesh_ref.renderer)
        {
            gameobject_ref.shinnedMesh_ref.Clear();
            AssetManager.Instance.UnLoadAsset(gameobject_ref.shinnedMesh_ref.asset_name);
        }
        if (gameobject_ref.mesh_ref != null && gameobject_ref.mesh_ref.filter)
        {
            gameobject_ref.mesh_ref.Clear();
            AssetManager.Instance.UnLoadAsset(gameobject_ref.mesh_ref.asset_name);
        }
        for (int i = 0; i < gameobject_ref.meshCollider_refs.Count; i++)
        {
            gameobject_ref.meshCollider_refs[i].Clear();
            AssetManager.Instance.UnLoadAsset(gameobject_ref.meshCollider_refs[i].asset_name);
        }
        for (int i = 0; i < gameobject_ref.sharedMaterial_refs.Count; i++)
        {
            for (int j = 0; j < gameobject_ref.sharedMaterial_refs[i].textures_asset.Count; j++)
            {
                // Removing the cache entries stops a later material arrival from binding a texture
                // released here.
                SceneAssetRequest.loaded_textures.Remove(gameobject_ref.sharedMaterial_refs[i].textures_asset[j]);
                AssetManager.Instance.UnLoadAsset(gameobject_ref.sharedMaterial_refs[i].textures_asset[j]);
            }
            AssetManager.Instance.UnLoadAsset(gameobject_ref.sharedMaterial_refs[i].asset_name);
        }
        // Cleared so a later BaseArea step will request the object again.
        gameobject_ref.is_loaded = false;

    }

    /// <summary>
    /// Releases every object in the scene data, whether loaded or not, then terrain textures and
    /// skybox.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < original_scene_data.Count; i++)
        {
            UnLoadGameObject(original_scene_data[i]);
        }

        if (terrain_ref_data != null && terrain_ref_data.Count > 0)
        {
            for (var i = 0; i < terrain_ref_data.Count; i++)
            {
                UnLoadTerrainDetail(terrain_ref_data[i]);
                UnLoadTerrainTexture(terrain_ref_data[i]);
            }
        }

        if(sky_box_data != null)
        {
            UnLoadSkybox(sky_box_data);
        }
    }

    /// <summary>
    /// Called by each object's reporting request. Objects whose material shader name contains one
    /// of three substrings get a box collider and layer 1.
    /// </summary>
    private void OnGameObjectRefAssetLoaded(SceneAssetRequest asset_req)
    {
        Renderer renderer = null;
        var renderers = asset_req.GameobjectRef.gameObject.GetComponents<Renderer>();
        if(renderers.Length > 0)
        {
            for(var i=0; i<renderers.Length; i ++)
            {
                if (renderers[i].sharedMaterials == null)
                {
                    continue;
                }
                for(var j =0; j< renderers[i].sharedMaterials.Length; j ++)
                {
                    if(renderers[i].sharedMaterials[j].shader.name.Contains("Leaf") 
                        || renderers[i].sharedMaterials[j].shader.name.Contains("Cutoff")
                        || renderers[i].sharedMaterials[j].shader.name.Contains("TransparentSoftEdge"))
                    {
                        renderer = renderers[i];
                        // Breaks only the inner loop, so a later matching renderer replaces the
                        // one found earlier.
                        break;
                    }
                }
            }
        }
        if (renderer)
        {
            if(!renderer.GetComponent<BoxCollider>())
            {
                var filter = renderer.GetComponent<MeshFilter>();
                if(filter != null)
                {
                    // Added only when no box collider exists. It is sized to 90% of the mesh
                    // bounds and centred on them.
                    var collider = renderer.gameObject.AddComponent<BoxCollider>();
                    collider.center = filter.mesh.bounds.center;
                    collider.size = filter.mesh.bounds.size * 0.9f;
                }
            }
            renderer.gameObject.layer = 1;
        }
        
        // On the batch's last report, each object's isStatic is set from its reference. The static
        // ones are combined with no root, and unused assets are then unloaded.
        if (asset_req.is_last_in_batch)
        {
            List<GameObject> need_combine = new List<GameObject>();
            foreach (var item in original_scene_data)
            {
                if (item.is_static)
                {
                    need_combine.Add(item.gameObject);
                }
                item.gameObject.isStatic = item.is_static;
            }

            if (need_combine.Count > 0)
            {
                StaticBatchingUtility.Combine(need_combine.ToArray(), null);
                need_combine.Clear();
                need_combine = null;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }

            is_done = true;
            // OnSceneLoadDone fires only for this instance's first finished batch. Later BaseArea
            // batches only set is_done.
            if (is_first_batch)
            {
                is_first_batch = false;
                if (OnSceneLoadDone != null)
                {
                    OnSceneLoadDone();
                }
            }
        }

        if (asset_req.is_last_in_gameobject)
        {
            // Sky objects on layer 31 are left out, so loaded_count counts only streamed objects.
            if (asset_req.GameobjectRef.gameObject.layer != 31)
            {
                loaded_count++;
            }
        }
    }

    #endregion
}

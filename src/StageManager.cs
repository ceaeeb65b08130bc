/*
 * Holds the catalog of stages loaded from the StageSet resource, answers lookups by identifier,
 * and loads stage definitions on demand. A definition already attached to a stage is reported at
 * once through OnStageLoadSuccess. Otherwise it is requested from DynamicAssetManager, and the
 * stage id and request id are recorded as a pair. The static asset events are shared with other
 * callers, so only results whose request id is in that list are handled. A successful load is
 * cached on the stage, so later requests for the same stage take the immediate path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Extensions.System.Colections;
using Extensions.Tuple;

using UnityEngine;

public class StageManager : MonoBehaviour
{
    private static StageManager instance;

    private StageSet stageSet;
    /// <summary>
    /// Pending remote loads as pairs of stage identifier (Item1) and DynamicAssetManager request id
    /// (Item2).
    /// </summary>
    private List<Tuple<int, int>> stageRequests;

    public event System.Action<StageDefinition> OnStageLoadSuccess = delegate { };
    public event System.Action<string> OnStageLoadFail = delegate { };

    public static StageManager Instance
    {
        get
        {
            Initialize();

            return instance;
        }
    }

    public static void Initialize()
    {
        if (instance == null)
        {
            // The object is not passed to DontDestroyOnLoad, so it lives in the active scene.
            instance = new GameObject("StageManager").AddComponent<StageManager>();
        }

    }

    public static void Deinitialize()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }
    }

    public IList<int> StageIdentifiers
    {
        get
        {
            return this.stageSet.Stages.ConvertItems(stage => stage.Identifier);
        }
    }
    public IList<string> StageNames
    {
        get
        {
            return this.stageSet.Stages.ConvertItems(stage => stage.Name);
        }
    }

    private void OnEnable()
    {
        // Recreated on each enable, which drops any requests still pending from before a disable.
        this.stageRequests = new List<Tuple<int, int>>();

        if (this.stageSet == null)
        {
            this.stageSet = Resources.Load<StageSet>("StageSet");
        }
        this.stageSet.Clean();

        // The asset events are static, so these subscriptions must be removed on disable and
        // destroy, or the manager would keep receiving results.
        DynamicAssetManager.OnAssetLoadError += this.OnDynamicAssetLoadError;
        DynamicAssetManager.OnAssetLoadSuccess += this.OnDynamicAssetLoadSuccess;
    }

    private void OnDisable()
    {
        DynamicAssetManager.OnAssetLoadError -= this.OnDynamicAssetLoadError;
        DynamicAssetManager.OnAssetLoadSuccess -= this.OnDynamicAssetLoadSuccess;
    }

    private void OnDestroy()
    {
        DynamicAssetManager.OnAssetLoadError -= this.OnDynamicAssetLoadError;
        DynamicAssetManager.OnAssetLoadSuccess -= this.OnDynamicAssetLoadSuccess;
        // Calls Deinitialize so the whole game object goes away along with this component.
        Deinitialize();
    }

    public IList<string> GetAllURIs()
    {
        var list = new List<string>(this.stageSet.Count);

        foreach (var stage in this.stageSet.Stages)
        {
            // Only remote stages are listed. Bundled ones are skipped, so the list can be shorter
            // than the set.
            if (stage.DefinitionPath.androidResourcePath.location == ResourceLocation.Remote)
            {
                list.Add(stage.DefinitionPath.androidResourcePath.bundleUri);
            }
        }

        return list;
    }

    public IList<GameStage> GetAllStages()
    {
        return this.stageSet.Stages;
    }

    public GameStage GetGameStage(int identifier)
    {
        return this.stageSet.Stages.Find(stage => stage.Identifier == identifier);
    }

    public void LoadStageDefinition(int identifier)
    {
        // The first pass only matches a stage whose definition is already attached, so it needs no
        // load.
        var localStage = this.stageSet.Stages.Find(stage => stage.Identifier == identifier && stage.StageDefinition != null);
        if (localStage != null)
        {
            this.OnStageLoadSuccess(localStage.StageDefinition);
            return;
        }

        var externalStage = this.stageSet.Stages.Find(stage => stage.Identifier == identifier);
        if (externalStage != null)
        {
            // For example, requesting stage 3 that returns request 7 stores the pair (3, 7) until
            // an asset event for request 7 arrives.
            var requestId = DynamicAssetManager.Instance.LoadAssetAsync<StageDefinition>(externalStage.DefinitionPath.androidResourcePath);
            this.stageRequests.Add(Tuple.Create(identifier, requestId));
        }
        else
        {
            this.OnStageLoadFail("Stage does not exist.");
        }
    }

    private StageOptions StageDefinitionToOptions(StageDefinition stageDefinition)
    {
        // The left boundary is stored negated, so a definition with leftBoundary 10 yields -10,
        // and the stage name is left empty.
        return new StageOptions
        {
            stageName = string.Empty,
            prefab = stageDefinition.prefab,
            screenshot = stageDefinition.screenshot,
            leftBoundary = -stageDefinition.leftBoundary,
            rightBoundary = stageDefinition.rightBoundary,
            groundFriction = stageDefinition.groundFriction
        };
    }

    private void OnDynamicAssetLoadError(int requestId, string message)
    {
        // Results for requests this manager did not record are ignored.
        if (this.stageRequests.Exists(request => request.Item2 == requestId))
        {
            this.stageRequests.RemoveAll(request => request.Item2 == requestId);
            this.OnStageLoadFail(message);
        }
    }

    private void OnDynamicAssetLoadSuccess(int requestId, UnityEngine.Object asset)
    {
        if (this.stageRequests.Exists(item => item.Item2 == requestId))
        {
            var stageIdentifier = this.stageRequests.Find(r => r.Item2 == requestId).Item1;
            this.stageRequests.RemoveAll(r => r.Item2 == requestId);

            var stage = this.stageSet.Stages.Find(x => x.Identifier == stageIdentifier);
            // Caching the loaded asset on the stage lets the next LoadStageDefinition for this
            // identifier succeed immediately.
            stage.StageDefinition = (StageDefinition)asset;

            this.OnStageLoadSuccess((StageDefinition)asset);
        }
    }
}

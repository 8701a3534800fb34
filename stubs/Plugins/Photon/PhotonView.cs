// Stand-in for Photon PUN classic's PhotonView and Photon.MonoBehaviour: view ids, ownership, instantiation data and RPCs run locally.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView _pvCache;

        /// <summary>The PhotonView on this GameObject.</summary>
        public PhotonView photonView
        {
            get
            {
                if (_pvCache == null) _pvCache = GetComponent<PhotonView>();
                return _pvCache;
            }
        }
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    private static readonly Dictionary<int, PhotonView> _views = new Dictionary<int, PhotonView>();
    private static int _lastSceneViewId;
    internal static bool Instantiating;

    /// <summary>0 = a scene view (owned by the master client), else the owner's player id.</summary>
    public int ownerId;
    public int instantiationId;
    [SerializeField] private int viewIdField;

    private object[] _instantiationData;
    private bool _didAwake;

    public int viewID
    {
        get => viewIdField;
        set
        {
            if (viewIdField != 0 && _views.TryGetValue(viewIdField, out var old) && ReferenceEquals(old, this))
                _views.Remove(viewIdField);
            viewIdField = value;
            if (value != 0) _views[value] = this;
        }
    }

    /// <summary>The data given to PhotonNetwork.Instantiate (null for views not created by it); readable from Awake on.</summary>
    public object[] instantiationData
    {
        get
        {
            if (!_didAwake && _instantiationData == null) _instantiationData = PhotonNetwork.FetchInstantiationData(instantiationId);
            return _instantiationData;
        }
        set => _instantiationData = value;
    }

    public bool isSceneView => ownerId == 0;
    public bool isMine => ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient);

    protected virtual void Awake()
    {
        if (viewID != 0)
        {
            // A copy of a live view would share its id: give the copy a new one.
            if (_views.TryGetValue(viewID, out var other) && other != null && !ReferenceEquals(other, this))
                viewID = AllocateSceneViewId();
            else
                viewID = viewID;
            if (_instantiationData == null) _instantiationData = PhotonNetwork.FetchInstantiationData(instantiationId);
        }
        else if (!Instantiating)
        {
            // A view placed in a scene or view file without an id gets a scene view id, as the editor would have set.
            viewID = AllocateSceneViewId();
        }
        _didAwake = true;
    }

    protected virtual void OnDestroy() => Unregister();

    internal void Unregister()
    {
        if (viewIdField != 0 && _views.TryGetValue(viewIdField, out var v) && ReferenceEquals(v, this))
            _views.Remove(viewIdField);
    }

    public static PhotonView Find(int viewID)
    {
        if (_views.TryGetValue(viewID, out var view) && view != null) return view;
        return null;
    }

    /// <summary>Gives a prefab template the ids its copy will carry into Awake (not registered: the template is not in the scene).</summary>
    internal void SetTemplateIds(int id, int owner, int instId)
    {
        viewIdField = id;
        ownerId = owner;
        instantiationId = instId;
    }

    internal static bool IsIdUsed(int id) => _views.TryGetValue(id, out var v) && v != null;

    private static int AllocateSceneViewId()
    {
        for (int i = 0; i < PhotonNetwork.MAX_VIEW_IDS - 1; i++)
        {
            _lastSceneViewId = _lastSceneViewId % (PhotonNetwork.MAX_VIEW_IDS - 1) + 1;
            if (!IsIdUsed(_lastSceneViewId)) return _lastSceneViewId;
        }
        throw new InvalidOperationException("PhotonView: no free scene view id");
    }

    /// <summary>Calls the [PunRPC] method on this view's GameObject for the targets that include the local player (offline: All*, MasterClient).</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.VerifyCanUseNetwork()) return;
        bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
                     || target == PhotonTargets.AllBufferedViaServer || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (local) ExecuteRpc(methodName, parameters);
    }

    /// <summary>Calls the [PunRPC] method when the target is the local player; other players do not exist offline.</summary>
    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (!PhotonNetwork.VerifyCanUseNetwork()) return;
        if (targetPlayer != null && targetPlayer.ID == PhotonNetwork.player.ID) ExecuteRpc(methodName, parameters);
    }

    private void ExecuteRpc(string methodName, object[] args)
    {
        args = args ?? new object[0];
        var info = new PhotonMessageInfo(PhotonNetwork.player, this);
        bool found = false;
        foreach (var mono in GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (mono == null) continue;
            var seen = new HashSet<MethodInfo>();
            for (var type = mono.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
            {
                foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true) || !seen.Add(m.GetBaseDefinition())) continue;
                    var ps = m.GetParameters();
                    object[] call = null;
                    if (ps.Length == args.Length && Matches(ps, args, args.Length)) call = args;
                    else if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo) && Matches(ps, args, args.Length))
                    {
                        call = new object[args.Length + 1];
                        Array.Copy(args, call, args.Length);
                        call[args.Length] = info;
                    }
                    else if (ps.Length == 1 && ps[0].ParameterType.IsArray) call = new object[] { args };
                    if (call == null)
                    {
                        Debug.LogError("PhotonView with ID " + viewID + " has no matching parameters for RPC \"" + methodName + "\"");
                        continue;
                    }
                    found = true;
                    PhotonNetwork.InvokeLogged(m, mono, call);
                }
            }
        }
        if (!found)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property!");
    }

    private static bool Matches(ParameterInfo[] ps, object[] args, int count)
    {
        for (int i = 0; i < count; i++)
        {
            var pt = ps[i].ParameterType;
            if (args[i] == null) { if (pt.IsValueType) return false; }
            else if (!pt.IsInstanceOfType(args[i])) return false;
        }
        return true;
    }

    public override string ToString() => string.Format("View ({0}) {1} (scene: {2})", viewID, gameObject != null ? gameObject.name : "GO==null", isSceneView);
}

// Stand-in for PUN classic's networked-object types: Photon.MonoBehaviour, PhotonView, PhotonStream and
// PhotonMessageInfo. An RPC runs the [PunRPC] methods of the view's MonoBehaviours at once when its targets include
// this client (everything but Others/OthersBuffered). OnPhotonSerializeView is not called: PUN sends it only when
// other players are in the room, and this client is alone.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>The PhotonView beside this component; a scene object built without one gets a scene view.</summary>
        public PhotonView photonView
        {
            get
            {
                PhotonView view = GetComponent<PhotonView>();
                if (view == null)
                {
                    view = gameObject.AddComponent<PhotonView>();
                    view.viewID = PhotonNetwork.AllocateSceneViewId();
                }
                return view;
            }
        }
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;

    /// <summary>The owning player's ID; 0 for a scene (room) object.</summary>
    public int ownerId;

    public object[] instantiationData;

    /// <summary>The owner, when it is a player in the room (only this client can be).</summary>
    public PhotonPlayer owner
    {
        get { return ownerId != 0 && ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null; }
    }

    /// <summary>This client's own object, or a scene object while this client is the master.</summary>
    public bool isMine
    {
        get { return (ownerId != 0 && ownerId == PhotonNetwork.player.ID) || (owner == null && PhotonNetwork.isMasterClient); }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered)
        {
            return;
        }
        object[] arguments = parameters ?? new object[0];
        bool found = false;
        foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo method = FindRpc(behaviour.GetType(), methodName, arguments);
            if (method != null)
            {
                found = true;
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }
        if (!found)
        {
            Debug.LogError("PhotonView " + viewID + " on '" + name + "' has no [PunRPC] method '" + methodName + "' taking " + arguments.Length + " matching arguments.");
        }
    }

    private static MethodInfo FindRpc(Type type, string methodName, object[] arguments)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (; type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && Accepts(method.GetParameters(), arguments))
                {
                    return method;
                }
            }
        }
        return null;
    }

    private static bool Accepts(ParameterInfo[] parameters, object[] arguments)
    {
        if (parameters.Length != arguments.Length)
        {
            return false;
        }
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            if (arguments[i] == null ? type.IsValueType : !type.IsInstanceOfType(arguments[i]))
            {
                return false;
            }
        }
        return true;
    }
}

/// <summary>The stream OnPhotonSerializeView writes to (isWriting) or reads from, value by value in order.</summary>
public class PhotonStream
{
    private readonly Queue<object> values = new Queue<object>();

    internal PhotonStream(bool write)
    {
        isWriting = write;
    }

    public bool isWriting { get; }

    public void SendNext(object obj)
    {
        values.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        return values.Dequeue();
    }
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    internal PhotonMessageInfo(PhotonPlayer sender, PhotonView photonView)
    {
        this.sender = sender;
        this.photonView = photonView;
    }
}

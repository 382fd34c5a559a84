/*
 * Spawns visual effect resources by index in response to WeaponUsed, Hit and Destroy messages. For
 * hits, the effect is chosen by mapping the hit type and the surface's PhysicMaterial through the
 * material binders. Awake registers the instance in StaticContainer under StaticType.Effects and
 * keeps its GameObject across scene loads. Start subscribes to the SceneManager, so
 * LoadMapComplete can replace the FX location with the loaded map's. The effects array is both the
 * resource list handed to ResourcesContainer and the table that effect IDs index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace RENRELOR {

    public class Effects : ResourcesContainer, IEffects {
        #region Fields

        /// <summary>
        /// An effect ID is an index into this array; GetResources returns this same array.
        /// </summary>
        [SerializeField]
        private FXEffect[] effects;

        /// <summary>
        /// Used in place of a missing collider material, and as the fallback lookup key when a
        /// material has no binders.
        /// </summary>
        [SerializeField]
        private PhysicMaterial defaultMaterial;

        [SerializeField]
        private MaterialBinder[] materialBinders;

        [SerializeField]
        private FXLocation location;

        #endregion
        #region Properties

        public FXEffect[] AllEffects { get { return effects; } }
        public FXLocation Location { get { return location; } }

        /// <summary>
        /// Grouped lazily on first use and never rebuilt. Binders sharing a material go into one
        /// list in array order, and that order decides which binder wins in Play.
        /// </summary>
        System.Collections.Generic.Dictionary<PhysicMaterial, System.Collections.Generic.List<MaterialBinder>> materials;
        System.Collections.Generic.Dictionary<PhysicMaterial, System.Collections.Generic.List<MaterialBinder>> Materials {
            get {
                if (materials == null) {
                    materials = new System.Collections.Generic.Dictionary<PhysicMaterial, System.Collections.Generic.List<MaterialBinder>>();
                    for (int i = 0; i < materialBinders.Length; i++) {
                        PhysicMaterial mat = materialBinders[i].material;
                        if (!materials.ContainsKey(mat)) {
                            materials.Add(mat, new System.Collections.Generic.List<MaterialBinder>());
                        }
                        materials[mat].Add(materialBinders[i]);
                    }
                }
                return materials;
            }
        }
        #endregion
        #region Public

        /// <summary>
        /// Replaces the table that effect IDs index, so existing IDs then refer to the new array.
        /// </summary>
        public void SetEffects(FXEffect[] effects) {
            this.effects = effects;
        }

        #endregion
        #region IDescribable
        /// <summary>
        /// Description reads and renames the GameObject itself.
        /// </summary>
        public string Description {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        #endregion
        #region ISubscriber  
        public void Reaction(Message message, params object[] parameters) {

            switch (message) {

                case Message.WeaponUsed:
                    // WeaponUsed carries an effect ID, an anchor transform and a flag for whether
                    // to parent the effect to it.
                    Play(
                        parameters.Get<int>(0),
                        parameters.Get<Transform>(0),
                        parameters.Get<bool>(0)
                        );
                    break;

                case Message.Hit:
                    // Hit is routed through the material lookup overload, which picks the effect
                    // from hit type and surface.
                    Play(
                        (HitType)parameters.Get<HitType>(0),
                        (PhysicMaterial)parameters.Get<PhysicMaterial>(0),
                        (Vector3)parameters.Get<Vector3>(0),
                        (Vector3)parameters.Get<Vector3>(1)
                        );
                    break;

                case Message.Destroy:
                    // Destroy effects are placed at the transform's pose but never parented.
                    Play(
                        parameters.Get<int>(0),
                        parameters.Get<Transform>(0),
                        false
                    );
                    break;

                case Message.LoadMapComplete:
                    var map = parameters.Get<IMapEntity>(0);
                    // A LoadMapComplete without a map leaves the current location in place.
                    if (map != null) {
                        location = map.Location;
                    }
                    break;
            }
        }
        #endregion
        #region ISender
        List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers { get { return subscribers = subscribers ?? new List<ISubscriber>(); } }
        public void AddSubscriber(ISubscriber subscriber) {
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber subscriber) {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters) {
            for (int i = 0; i < Subscribers.Count; i++) {
                Subscribers[i].Reaction(message, parameters);
            }
        }
        #endregion
        #region IStatic

        /// <summary>
        /// Always reports false.
        /// </summary>
        public bool IsEmpty {
            get {
                return false;
            }
        }
        public StaticType StaticType {
            get {
                return StaticType.Effects;
            }
        }

        public void SaveInstance() {
            // Registers this object as the shared Effects static; DeleteInstance clears that slot
            // when the object is destroyed.
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance() {
            StaticContainer.Set(StaticType, null);
        }


        #endregion
        #region Container

        public override Resource[] GetResources() { return effects; }

        public Transform Container {
            get {
                // Falls back to this object's own transform the first time it is read with nothing
                // set.
                if (container == null) {
                    container = transform;
                }
                return container;
            }
        }
        #endregion
        #region Unity.Methods

        void Start() {
            ExtensionMethods.AddSubscriber(StaticType.SceneManager, this);
        }

        private void Awake() {
            // Registration happens in Awake so the instance is already in StaticContainer before
            // other objects' Start methods look it up.
            this.SaveInstance();
            DontDestroyOnLoad(this.gameObject);
        }

        private void OnDestroy() {
            ExtensionMethods.RemoveSubscriber(StaticType.SceneManager, this);
            this.DeleteInstance();
        }


        #endregion

        public Transform Play(
            HitType hit,
            RaycastHit raycastHit
            ) {
            // Reads the collider's shared material, the hit point and the normal. The spawned
            // effect is then parented to the hit collider so it moves with the object that was
            // struck.
            var res = this.Play(hit, raycastHit.collider.sharedMaterial, raycastHit.point, raycastHit.normal);
            if (res != null) {
                res.SetParent(raycastHit.collider.transform);
            }
            return res;
        }

        public Transform Play(
            HitType hit,
            PhysicMaterial material,
            Vector3 point,
            Vector3 normal
            ) {

            // HitType.None spawns nothing.
            if (hit == HitType.None) {
                return null;
            }
            if (material == null) {
                material = defaultMaterial;
            }

            int id = -1;
            System.Collections.Generic.List<MaterialBinder> binders = null;

            // Tries the surface's material first, then the default material. If neither has
            // binders, it logs the request and returns null.
            if (!Materials.TryGetValue(material, out binders) && !Materials.TryGetValue(defaultMaterial, out binders)) {
                Debug.LogError("Play hit: " + hit + "; material: " + (material == null ? "null" : material.name) + "; point: " + point + "; normal: " + normal, this);
                return null;
            }

            // The last binder whose hit type matches wins; for example, binders (Bullet, 3) then
            // (Bullet, 5) yield ID 5. With no match the ID stays -1 and nothing is spawned.
            for (var i = 0; i < binders.Count; i++) {
                var o = binders[i];
                if (o.hit != hit) {
                    continue;
                }
                id = o.id;
            }

            var rot = Quaternion.identity;
            // A zero normal keeps the identity rotation, because LookRotation has no direction to
            // face along a zero vector.
            if (normal != Vector3.zero) {
                rot = Quaternion.LookRotation(normal);
            }

            return Play(id, point, rot);
        }

        public Transform Play(
            int id,
            Vector3 position,
            Quaternion rotation
            ) {

            // A negative ID, such as the -1 left by a failed binder match, returns null without
            // spawning.
            if (id < 0) {
                return null;
            }

            // Spawned at the origin with no parent, then moved to the requested position.
            var gameObject = Instantiate(id, default(Vector3), default(Quaternion), null);

            if (gameObject == null) {
                return null;
            }
            var transform = gameObject.transform;

            if (transform == null) {
                return null;
            }

            transform.position = position;
            // Rotation is applied only to effects whose Rotate flag is set; the others keep the
            // rotation they were created with.
            if (effects[id].Rotate) {
                transform.rotation = rotation;
            }

            return transform;
        }

        public void Play(
            int id,
            Transform parent,
            bool setParent = false
            ) {

            if (id < 0) {
                return;
            }

            var gameObject = Instantiate(id, default(Vector3), default(Quaternion), null);

            if (gameObject == null) {
                return;
            }

            var transform = gameObject.transform;

            // With worldPositionStays false, the effect keeps the local pose it was spawned with
            // (the origin) and therefore sits at the parent's origin and follows it. Otherwise it
            // copies the parent's pose once and stays put afterwards.
            if (setParent) {
                transform.SetParent(parent, false);
                return;
            }

            transform.position = parent.position;
            transform.rotation = parent.rotation;
        }

    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RENRELOR;
using ScatterSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
    // The neural net, the walking unit, the module holograms and the scene tools.
    public class ToolsTests
    {
        private class LogCapture : ILogHandler
        {
            public readonly List<string> Lines = new List<string>();

            public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
            {
                Lines.Add(string.Format(CultureInfo.InvariantCulture, format, args));
            }

            public void LogException(Exception exception, UnityEngine.Object context)
            {
                Lines.Add(exception.ToString());
            }
        }

        private static LogCapture StartEngine()
        {
            EngineLoop.Reset();
            LogCapture log = new LogCapture();
            Debug.logger.logHandler = log;
            return log;
        }

        private static float Last(LogCapture log, string prefix)
        {
            string line = log.Lines.Last(l => l.StartsWith(prefix));
            return float.Parse(line.Substring(prefix.Length), CultureInfo.InvariantCulture);
        }

        // ---- The neural net ----

        [Fact]
        public void NetStartsWithAForwardPassAndRepeatsIt()
        {
            LogCapture log = StartEngine();
            NeuronNet net = new GameObject("Net").AddComponent<NeuronNet>();
            EngineLoop.Frame(0.1f);

            // Inputs 1, 0; hidden sig(0.45), sig(0.78); output sig(1.5 h2 - 2.3 h3); MSE against 1.
            Assert.Equal(0.3405f, Last(log, "Result: "), 3);
            Assert.Equal(0.4350f, Last(log, "Error: "), 3);

            net.Calculate();
            Assert.Equal(0.3405f, Last(log, "Result: "), 3);
            Assert.Equal(0.4350f, Last(log, "Error: "), 3);
            EngineLoop.Reset();
        }

        [Fact]
        public void NeuronKindsDeltasAndDerivatives()
        {
            NeuronFactory factory = new NeuronFactory();
            INeuron input = factory.Create(NeuronType.Input, 0, 0.7f);
            Assert.Equal(0.7f, input.Output);
            Assert.Equal(1f, factory.Create(NeuronType.Bias, 1).Output);

            INeuron output = factory.Create(NeuronType.Output, 2);
            output.Output = 0.8f;
            output.CalculateDelta(new Sigmoid(), 1f, 0.8f);
            Assert.Equal(0.2f * 0.16f, output.Delta, 5);

            INeuron hidden = factory.Create(NeuronType.Hidden, 3);
            hidden.Output = 0.5f;
            // A hidden delta is the derivative times the weighted sum of the next layer's deltas, handed in.
            hidden.CalculateDelta(new HypTangent(), 2f);
            Assert.Equal(1.5f, hidden.Delta, 5);

            Assert.Equal(0.25f, new Sigmoid().Derivative(0.5f), 5);
            Assert.Equal(1f, new Linear().Derivative(3f));
            Assert.Equal(0.4621f, new HypTangent().Calculate(0.5f), 3);
        }

        [Fact]
        public void OutputDeltaStepsLowerTheError()
        {
            // One input neuron and one output neuron joined by a synapse; each step moves the weight by the
            // output delta times the input, as the delta function is written for.
            NeuronFactory factory = new NeuronFactory();
            INeuron input = factory.Create(NeuronType.Input, 0, 1f);
            INeuron output = factory.Create(NeuronType.Output, 1);
            Synapce synapce = new Synapce(0, 1, -1f);
            Sigmoid sigmoid = new Sigmoid();
            float first = 0f;
            float error = 0f;
            for (int step = 0; step < 50; step++)
            {
                output.Output = sigmoid.Calculate(synapce.Weight * input.Output);
                error = new RootMSE().Calculate(0.9f, new[] { output.Output });
                if (step == 0)
                {
                    first = error;
                }
                output.CalculateDelta(sigmoid, 0.9f, output.Output);
                synapce.Weight += 2f * output.Delta * input.Output;
            }
            Assert.True(error < first / 4f, "error " + first + " -> " + error);
        }

        [Fact]
        public void HiddenDeltaStepsLowerTheErrorThroughANegativeWeight()
        {
            // Input -> hidden -> output, the second weight negative as in the net; only the first weight is stepped,
            // by the hidden delta (which carries the output delta back through the second weight) times the input.
            NeuronFactory factory = new NeuronFactory();
            INeuron input = factory.Create(NeuronType.Input, 0, 1f);
            INeuron hidden = factory.Create(NeuronType.Hidden, 1);
            INeuron output = factory.Create(NeuronType.Output, 2);
            Synapce first = new Synapce(0, 1, 0.5f);
            Synapce second = new Synapce(1, 2, -2.3f);
            Sigmoid sigmoid = new Sigmoid();
            float start = 0f;
            float error = 0f;
            for (int step = 0; step < 30; step++)
            {
                hidden.Output = sigmoid.Calculate(first.Weight * input.Output);
                output.Output = sigmoid.Calculate(second.Weight * hidden.Output);
                error = new MSE().Calculate(0.9f, new[] { output.Output });
                if (step == 0)
                {
                    start = error;
                }
                output.CalculateDelta(sigmoid, 0.9f, output.Output);
                hidden.CalculateDelta(sigmoid, second.Weight * output.Delta);
                first.Weight += 2f * hidden.Delta * input.Output;
            }
            Assert.True(first.Weight < 0.5f);
            Assert.True(error < start, "error " + start + " -> " + error);
        }

        // ---- The walking unit ----

        private static void Stick(string axis, float value, int frames)
        {
            // As the host's "stick" command: the Unity axis and the Rewired action.
            EngineLoop.SetAxis(axis, value);
            Rewired.ReInput.SetAxis(axis, value);
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Frame(0.1f);
            }
        }

        [Fact]
        public void WalkerTurnsToTheCameraAndTheCameraFollowsIt()
        {
            LogCapture log = StartEngine();
            EngineLoop.BuildScene = Host.SceneTable.Build;
            SceneManager.LoadSceneAsync("LoadingScene");
            for (int i = 0; i < 20; i++)
            {
                EngineLoop.Frame(0.1f);
            }
            SceneManager.LoadSceneAsync("UnitWalk");
            EngineLoop.Frame(0.1f);
            Transform walker = GameObject.Find("Walker").transform;
            Transform rig = GameObject.Find("CameraRig").transform;
            Transform camera = GameObject.Find("BattleCamera").transform;

            // The turret stick turns the camera; the unit, standing, keeps its heading; the camera sits on it.
            Stick("Turret Rotation X", 1f, 5);
            Stick("Turret Rotation X", 0f, 1);
            Assert.True(camera.eulerAngles.y > 5f, "camera yaw " + camera.eulerAngles.y);
            Assert.Equal(0f, walker.eulerAngles.y);
            Assert.Equal(walker.position, rig.position);

            // Walking forward, the unit takes the camera's heading, upright.
            Stick("Vertical", 1f, 3);
            Assert.Equal(camera.eulerAngles.y, walker.eulerAngles.y, 0);
            Assert.Equal(0f, walker.eulerAngles.x);
            Assert.Equal(walker.position, rig.position);
            // The camera's aim point each fixed step reaches the unit's aiming part, without an exception.
            Assert.DoesNotContain(log.Lines, l => l.Contains("Exception") && l.Contains("CameraBehavior"));
            EngineLoop.Reset();
        }

        // ---- The hangar's module holograms ----

        // None shows at first; the upgrades page shows the gun's, a module picked in the upgrades window shows its own
        // alone, and another page hides them all.
        [Fact]
        public void UpgradesPageAndModulePickShowThatModulesHologram()
        {
            StartEngine();
            EngineLoop.BuildScene = Host.SceneTable.Build;
            SceneManager.LoadSceneAsync("LoadingScene");
            for (int i = 0; i < 20; i++)
            {
                EngineLoop.Frame(0.1f);
            }
            SceneManager.LoadSceneAsync("scn_main");
            EngineLoop.Frame(0.1f);
            EngineLoop.Frame(0.1f);
            string[] modules = { "Cannon", "Reloader", "Armor", "Engine", "Tracks" };
            string Shown() => string.Join(",", modules.Where(m => GameObject.Find("Hologram" + m) != null));
            Assert.Equal("", Shown());

            PSYGUI.Event(PSYEvent.Page, PSYParams.New(ARPage.Upgrades, ARPage.Hangar));
            EngineLoop.Frame(0.1f);
            Assert.Equal("Cannon", Shown());
            PSYGUI.Event(PSYEvent.ModuleTypeSelected, PSYParams.New(3, ModuleType.Engine));
            EngineLoop.Frame(0.1f);
            Assert.Equal("Engine", Shown());
            PSYGUI.Event(PSYEvent.Page, PSYParams.New(ARPage.Hangar, ARPage.Upgrades));
            EngineLoop.Frame(0.1f);
            Assert.Equal("", Shown());
            EngineLoop.Reset();
        }

        // ---- The scene tools ----

        private static void LoadToolsScene()
        {
            EngineLoop.BuildScene = Host.SceneTable.Build;
            SceneManager.LoadSceneAsync("ToolsScene");
            EngineLoop.Frame(0.1f);
        }

        [Fact]
        public void ToolsSceneRunsItsBehaviours()
        {
            LogCapture log = StartEngine();
            LoadToolsScene();
            Transform rotator = GameObject.Find("Rotator").transform;
            GameObject sheet = GameObject.Find("Sheet");
            Transform orbit = GameObject.Find("OrbitCamera").transform;
            for (int i = 0; i < 6; i++)
            {
                EngineLoop.Frame(0.1f);
            }

            // Rotator: 20 degrees a second; destroy by timer: gone after its 0.5 s.
            Assert.Equal(20f * 0.7f, rotator.eulerAngles.y, 1);
            Assert.Null(GameObject.Find("Timed"));
            Assert.True(sheet.GetComponent<ARSpriteSheetAnimation>().enabled);

            // Screenshots: space makes shot_0.png.
            EngineLoop.SetKey(KeyCode.Space, true);
            EngineLoop.Frame(0.1f);
            EngineLoop.SetKey(KeyCode.Space, false);
            EngineLoop.Frame(0.1f);
            Assert.Contains("shot_0.png", log.Lines);
            Assert.Contains("ScreenShoot_1_Complete", log.Lines);

            // Sprite sheet, 2x2 at 4 fps, no loop: it stops at the last cell (0.75 s).
            Assert.False(sheet.GetComponent<ARSpriteSheetAnimation>().enabled);

            // Event path: the hidden object is shown, the shown one hidden.
            GameObject.Find("Cutscene").GetComponent<EventPath>().EventVideo();
            Assert.NotNull(GameObject.Find("Hidden"));
            Assert.Null(GameObject.Find("Shown"));

            // Mouse orbit: a drag of 10 px turns 10 degrees round the target; released, inertia (clamped to 3) goes on.
            EngineLoop.SetTouches(new[] { new Touch { position = new Vector2(300f, 300f), deltaPosition = new Vector2(10f, 0f) } });
            EngineLoop.Frame(0.1f);
            Assert.Equal(10f, orbit.eulerAngles.y, 2);
            Assert.Equal(10f, (orbit.position - new Vector3(0f, 1f, 0f)).magnitude, 2);
            EngineLoop.SetTouches(null);
            EngineLoop.Frame(0.1f);
            Assert.Equal(13f, orbit.eulerAngles.y, 2);

            // Time scale: b gives the max, t the min (t wins over b), g the base.
            EngineLoop.SetKey(KeyCode.B, true);
            EngineLoop.Frame(0.1f);
            Assert.Equal(2f, Time.timeScale);
            EngineLoop.SetKey(KeyCode.T, true);
            EngineLoop.Frame(0.1f);
            Assert.Equal(0.25f, Time.timeScale);
            EngineLoop.SetKey(KeyCode.B, false);
            EngineLoop.SetKey(KeyCode.T, false);
            EngineLoop.SetKey(KeyCode.G, true);
            EngineLoop.Frame(0.1f);
            Assert.Equal(1f, Time.timeScale);
            EngineLoop.Reset();
        }

        private static Mesh Quad(float size)
        {
            Mesh mesh = new Mesh();
            mesh.vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, size), new Vector3(size, 0f, size), new Vector3(size, 0f, 0f) };
            mesh.normals = new[] { Vector3.up, Vector3.up, Vector3.up, Vector3.up };
            mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            return mesh;
        }

        [Fact]
        public void PointCloudFeedsTheReplicatorsClones()
        {
            StartEngine();
            LoadToolsScene();
            GameObject.Find("Ground").GetComponent<MeshFilter>().sharedMesh = Quad(10f);
            PointCloud cloud = GameObject.Find("Cloud").GetComponent<PointCloud>();
            Replicator replicator = GameObject.Find("Replicator").GetComponent<Replicator>();
            replicator.prototypes.Add(new Prototype(GameObject.Find("Bush")));

            cloud.CalculatePoints();
            replicator.SourcesModified();
            replicator.DefinePrototypes();
            replicator.VisibilityByColor();
            replicator.VisibilityBySlope();
            replicator.HiddenCount();
            replicator.PlacingClones();

            Assert.Equal(10, cloud.points.Count);
            Assert.True(cloud.delExtra > 0);
            Assert.Equal(0, replicator.hidden);
            Transform clones = GameObject.Find("Clones").transform;
            Assert.Equal(10, clones.childCount);
            for (int i = 0; i < 10; i++)
            {
                Assert.Equal(replicator.replicas[i].positionPost, replicator.replicas[i].clone.transform.position);
                Assert.Same(clones, replicator.replicas[i].clone.transform.parent);
            }
            EngineLoop.Reset();
        }

        [Fact]
        public void ScatterTypesFiltersAndTheKeptSample()
        {
            StartEngine();
            LoadToolsScene();
            GameObject.Find("Ground").GetComponent<MeshFilter>().sharedMesh = Quad(10f);
            PointCloud cloud = GameObject.Find("Cloud").GetComponent<PointCloud>();

            cloud.scatterType = PointCloud.ScatterType.Vertices;
            cloud.bounds = new Bounds(Vector3.zero, Vector3.one * 100f);
            cloud.CalculatePoints();
            Assert.Equal(4, cloud.points.Count);

            // Bounds are strict: the vertices on the bounds' edge (x or z = 0) are left out.
            cloud.bounds = new Bounds(new Vector3(10f, 0f, 10f), new Vector3(20f, 2f, 20f));
            cloud.CalculatePoints();
            Assert.Single(cloud.points);

            cloud.scatterType = PointCloud.ScatterType.Tris;
            cloud.CalculatePoints();
            float[] centres = cloud.points.Select(p => p.position.x).OrderBy(x => x).ToArray();
            Assert.Equal(2, centres.Length);
            Assert.Equal(10f / 3f, centres[0], 3);
            Assert.Equal(20f / 3f, centres[1], 3);

            // Surface scatter, thinned by the spacing, then cut to maxReplicas by a shuffled pick:
            // the kept points come from both triangles, not only the first ones made.
            cloud.scatterType = PointCloud.ScatterType.Surface;
            cloud.bounds = new Bounds(Vector3.zero, Vector3.one * 200f);
            cloud.averageSpacing = 1f;
            cloud.minSpace = 1.5f;
            cloud.maxReplicas = 10;
            cloud.CalculatePoints();
            Assert.True(cloud.delClose > 0);
            Assert.Equal(cloud.allCount - cloud.delClose - cloud.delExtra, cloud.points.Count);
            Assert.Equal(10, cloud.points.Count);
            Assert.Contains(cloud.points, p => p.position.x > p.position.z);
            Assert.Contains(cloud.points, p => p.position.x < p.position.z);
            for (int i = 0; i < cloud.points.Count; i++)
            {
                for (int j = i + 1; j < cloud.points.Count; j++)
                {
                    Assert.True((cloud.points[i].position - cloud.points[j].position).magnitude >= 1.5f);
                }
            }
            EngineLoop.Reset();
        }

        [Fact]
        public void ReplicaVisibilityRules()
        {
            Replicator replicator = new GameObject("Replicator").AddComponent<Replicator>();
            Assert.True(replicator.ColorToMask(new Color(0.9f, 0.9f, 0.9f, 1f), Color.white, 0.2f));
            Assert.False(replicator.ColorToMask(new Color(0.7f, 0.9f, 0.9f, 1f), Color.white, 0.2f));

            replicator.replicas.Add(new Replica { visibility = true, normal = Vector3.up });
            replicator.replicas.Add(new Replica { visibility = true, normal = new Vector3(1f, 0.1f, 0f).normalized });
            replicator.replicas.Add(new Replica { visibility = false, normal = Vector3.up, color = Color.white });
            replicator.VisibilityBySlope();
            replicator.vertColorBlending = true;
            replicator.VisibilityByColor();
            replicator.HiddenCount();
            // Slope hides the steep one; colour can show again what it matches (the third), never the steep grey one.
            Assert.Equal(new[] { true, false, true }, replicator.replicas.Select(r => r.visibility).ToArray());
            Assert.Equal(1, replicator.hidden);
            EngineLoop.Reset();
        }

        [Fact]
        public void WeldPullsTheEdgeToTheNeighbourWithASmoothFalloff()
        {
            Terrain Flat(int resolution)
            {
                Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
                terrain.terrainData = new TerrainData { heightmapResolution = resolution };
                return terrain;
            }
            float[,] heights = new float[33, 33];
            for (int x = 0; x < 33; x++)
            {
                for (int z = 0; z < 33; z++)
                {
                    heights[x, z] = 1f;
                }
            }
            // The neighbour before X is flat at 0; the one after X has another resolution and is skipped.
            Plugins.WeldTerrains.WeldHeights(heights, Flat(33), null, Flat(65), null, 4);
            Assert.Equal(0f, heights[10, 0], 5);
            Assert.Equal(1f - 0.84375f, heights[10, 1], 5);
            Assert.Equal(0.5f, heights[10, 2], 5);
            Assert.Equal(1f - 0.15625f, heights[10, 3], 5);
            Assert.Equal(1f, heights[10, 4], 5);
            Assert.Equal(1f, heights[10, 32], 5);

            float[,] untouched = new float[33, 33];
            untouched[0, 0] = 1f;
            Plugins.WeldTerrains.WeldHeights(untouched, Flat(33), null, null, null, 0);
            Assert.Equal(1f, untouched[0, 0]);
            EngineLoop.Reset();
        }

        // The grass batches are drawn instanced each frame for the camera that rendered: at 60 degrees the near batch
        // (10 m) nearly whole, the far one (160 m, past the 100 m draw distance) not at all; zoomed to 10 degrees the
        // draw distance is 300 m, so both are drawn, thinned to the zoom density (a quarter).
        [Fact]
        public void InstancedGrassIsDrawnByDistanceAndThinnedWhenZoomed()
        {
            StartEngine();
            LoadToolsScene();
            EngineLoop.Frame(0.1f);
            EngineLoop.Frame(0.1f);
            Assert.Equal(new[] { 4, 0 }, Graphics.instancedDraws.Select(d => d.count).ToArray());
            Assert.Equal("Grass", Graphics.instancedDraws[0].mesh.name);

            GameObject.Find("OrbitCamera").GetComponent<Camera>().fieldOfView = 10f;
            EngineLoop.Frame(0.1f);
            Assert.Equal(new[] { 1, 1 }, Graphics.instancedDraws.Select(d => d.count).ToArray());
            EngineLoop.Reset();
        }

        [Fact]
        public void TweenerShakesThenRestoresAndIgnoresASecondPlay()
        {
            StartEngine();
            RotatorTransform host = new GameObject("Host").AddComponent<RotatorTransform>();
            Transform joint = new GameObject("Joint").transform;
            joint.localPosition = new Vector3(0f, 3f, 0f);
            TransformTweener tweener = new TransformTweener();
            tweener.Play(host, joint);
            tweener.Play(host, joint);
            EngineLoop.Frame(0.02f);
            Assert.True((joint.localPosition - new Vector3(0f, 3f, 0f)).magnitude < 1f);
            for (int i = 0; i < 10; i++)
            {
                EngineLoop.Frame(0.02f);
            }
            Assert.Equal(new Vector3(0f, 3f, 0f), joint.localPosition);
            EngineLoop.Reset();
        }
        // ---- Scenes played by name at the start ----

        // The walking unit, with the first scene's services: the typed stick walks it (its animator's input).
        [Fact]
        public void UnitWalkPlayedByNameWalksOnTheTypedStick()
        {
            HostRun.Run("wait 1\nstick Vertical 1\nwait 1", null, "UnitWalk");
            Assert.Contains("[Scene] Walker at (0, 0, 5) turned (0, 0, 0) animator IsStopRU=False IsStopLU=False InputMagnitude=1 Vertical=1", HostRun.Log);
            Assert.DoesNotContain("Exception", HostRun.Log);
        }

        // The scene tools alone: the rotator turns, the timed object goes, the sprite sheet ends, the grass is drawn
        // instanced, space takes a screenshot and b doubles the time scale.
        [Fact]
        public void ToolsScenePlayedByNameLogsItsParts()
        {
            HostRun.Run("wait 1\nkey Space\nhold B 0.5\nwait 1", null, "ToolsScene");
            string log = HostRun.Log;
            Assert.Contains("[Scene] Rotator at (0, 0, 0) turned (0, 21.33, 0)", log);
            Assert.Contains("[Scene] Timed gone", log);
            Assert.Contains("[Scene] Sheet at (0, 0, 0) turned (0, 0, 0) off: ARSpriteSheetAnimation", log);
            Assert.Contains("[Scene] instanced draws Grass x4, Grass x0", log);
            Assert.Contains("shot_0.png", log);
            Assert.Contains("[Scene] time scale 2", log);
            Assert.DoesNotContain("LEVEL LOADED", log);
        }

        // The neural net's scene: its forward pass at start.
        [Fact]
        public void NeuronNetPlayedByNameLogsItsForwardPass()
        {
            HostRun.Run("wait 1", null, "NeuronNet");
            Assert.Contains("Result: 0.34049135", HostRun.Log);
            Assert.Contains("Error: 0.43495166", HostRun.Log);
        }
    }
}

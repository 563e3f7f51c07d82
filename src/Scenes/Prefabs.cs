/*
 * Registers 30 house prefabs and four item prefabs with Player by path, and supplies the layout
 * helpers every scene uses. All helpers funnel into Obj, which makes a GameObject, parents it
 * keeping local values, sets a local x/y and its active state; Add, Label, Button, Children and
 * Sprite build on it. The two pool builders add their prefabs to SpawnPool lists in a fixed order,
 * making each one with no parent through Player.BuildPrefab.
 */
using System.Collections;
using Assets.Scripts.Audio;
using Assets.Scripts.BabyFarm;
using Assets.Scripts.ConfigData;
using Assets.Scripts.GameMap;
using LitJson;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Scenes
{
    /// <summary>
    /// The prefabs that Resources.Load and the pools hand out, built in code in place of the
    /// editor's prefab files, and the small helpers the scene code lays objects out with.
    /// </summary>
    public static class Prefabs
    {
        public static void Register()
        {
            // House paths run from MapHouse/House1 to MapHouse/House30. index copies i because a
            // for loop shares its variable; without the copy, every factory would build House31.
            for (int i = 1; i <= 30; i++)
            {
                int index = i;
                Player.RegisterPrefab("MapHouse/House" + index, () => House(index));
            }
            Player.RegisterPrefab("Items/TaskItem", () => Obj("TaskItem"));
            Player.RegisterPrefab("Items/AchievementItem", () => Obj("AchievementItem"));
            Player.RegisterPrefab("Items/DogGroupItem", () => Obj("DogGroupItem"));
            Player.RegisterPrefab("Items/DogGroupDogItem", () => Obj("DogGroupDogItem"));
        }

        #region layout helpers

        public static GameObject Obj(string name, Transform parent = null, bool active = true, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            // The if uses Unity's object-to-bool test, so a null parent leaves the object at the
            // root. Passing false to SetParent keeps the object's local values, so the position
            // set next is local to the parent, with z always 0.
            if (parent) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y);
            // The active state is set last, so a hidden object is still fully placed.
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        public static Text Label(string name, Transform parent, string text)
        {
            var label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>A button wired in the scene, with a click sound.</summary>
        public static Button Button(string name, Transform parent, UnityAction onClick)
        {
            var button = Add<Button>(name, parent);
            button.onClick.AddListener(onClick);
            // Every button made here also gets a ButtonClickAudio with the shared button-click
            // clip from Resources/Audio.
            button.gameObject.AddComponent<ButtonClickAudio>().clip = Resources.Load<AudioClip>("Audio/" + ClipName.ButtonClick);
            return button;
        }

        public static Transform Children(Transform parent, string prefix, int count, bool active, float spacing = 0)
        {
            // Children are named prefix1 to prefixN and spread along x by spacing * (i - 1); for
            // example, three Seat children with spacing 200 land at 0, 200 and 400. The parent is
            // returned so callers can store it in one expression.
            for (int i = 1; i <= count; i++)
            {
                Obj(prefix + i, parent, active, spacing * (i - 1));
            }
            return parent;
        }

        public static SpriteRenderer Sprite(string name, Transform parent, bool active, string tag = "Untagged", float x = 0, float y = 0)
        {
            var renderer = Obj(name, parent, active, x, y).AddComponent<SpriteRenderer>();
            // Every sprite made here uses the house sorting layer, and only the tag differs
            // between calls.
            renderer.sortingLayerName = "house";
            renderer.gameObject.tag = tag;
            return renderer;
        }

        #endregion

        /// <summary>
        /// House i with its dog: quality from Config/HouseDogInfo, the harvest flag, four idea
        /// bubbles, four decorations and four dog actions, all hidden until the code shows them.
        /// </summary>
        private static GameObject House(int index)
        {
            var root = Obj("House" + index);
            var house = root.AddComponent<House>();
            house.houseIndex = index;
            // The whole config is parsed for each house built. Every row whose Index matches
            // overwrites quality, so the last matching row wins; if no row matches, quality is not
            // set here.
            var config = JsonMapper.ToObject(Resources.Load<TextAsset>("Config/HouseDogInfo").text);
            foreach (JsonData row in (IEnumerable)config)
            {
                if (Constant.CastInt(row["Index"]) != index) continue;
                string quality = row["Quality"].ToString();
                // The two quality labels map to 2 and 1, and any other value maps to 0; these are
                // the numbers QuatityEnum gives Famous, Normal and Cheap.
                house.quality = quality == "超稀有" ? 2 : quality == "稀有" ? 1 : 0;
            }
            Sprite("ground", root.transform, true, "house");
            Obj("harvestLogo", root.transform, false, 0, 2).AddComponent<SpriteRenderer>();
            Children(Obj("dogIdeas", root.transform).transform, "Idea", 4, false);
            var decorate = Obj("Decorate", root.transform).transform;
            var actions = Obj("DogAction", root.transform).transform;
            for (int i = 1; i <= 4; i++)
            {
                // x = i - 2.5 places the four decorations and the four dog actions at -1.5, -0.5,
                // 0.5 and 1.5. Decorations sit at y = -1, and actions sit at y = 0.5 with the dog
                // tag.
                Sprite("Decorate" + i, decorate, false, "Untagged", i - 2.5f, -1);
                Sprite("Action" + i, actions, false, "dog", i - 2.5f, 0.5f);
            }
            return root;
        }

        /// <summary>FlowItemPool: the numbers and icons that fly to the top bar.</summary>
        public static SpawnPool FlowItemPool(Transform parent)
        {
            var pool = Add<SpawnPool>("FlowItemPool", parent);
            pool.poolName = "FlowItemPool";
            // FlowItemPool prefabs are added in the order numText, bone, heart, friend, each built
            // without a parent. A foreach variable is fresh per iteration, so each factory keeps
            // its own name.
            pool.prefabs.Add(Player.BuildPrefab(() => Add<Text>("numText", null).gameObject).transform);
            foreach (var name in new[] { "bone", "heart", "friend" })
            {
                pool.prefabs.Add(Player.BuildPrefab(() => Add<Image>(name, null).gameObject).transform);
            }
            return pool;
        }

        /// <summary>ItemPool: friend rows, album items, baby farm seats and puppies.</summary>
        public static SpawnPool ItemPool(Transform parent)
        {
            var pool = Add<SpawnPool>("ItemPool", parent);
            pool.poolName = "ItemPool";
            // ItemPool prefabs are added in this order: FriendItem, the found dog and house items
            // as Buttons, the locked dog and house items, then BabyFarmSeat and SeatBaby.
            pool.prefabs.Add(Player.BuildPrefab(() => Obj("FriendItem")).transform);
            pool.prefabs.Add(Player.BuildPrefab(() => Add<Button>("AtlasFoundDogItem", null).gameObject).transform);
            pool.prefabs.Add(Player.BuildPrefab(() => Add<Button>("AtlasFoundHouseItem", null).gameObject).transform);
            pool.prefabs.Add(Player.BuildPrefab(() => Obj("AtlasLockDogItem")).transform);
            pool.prefabs.Add(Player.BuildPrefab(() => Obj("AtlasLockHouseItem")).transform);
            pool.prefabs.Add(Player.BuildPrefab(() =>
            {
                var seat = Add<BabyFarmSeat>("BabyFarmSeat", null);
                // A seat block carries Seat1 to Seat3 at x 0, 200 and 400.
                Children(seat.transform, "Seat", 3, true, 200);
                return seat.gameObject;
            }).transform);
            pool.prefabs.Add(Player.BuildPrefab(() =>
            {
                // SeatBaby layers Bottom and Over inside Head, then adds Body, and DogBaby is
                // added after those children exist.
                var baby = Obj("SeatBaby");
                var head = Obj("Head", baby.transform).transform;
                Add<Image>("Bottom", head);
                Add<Image>("Over", head);
                Add<Image>("Body", baby.transform);
                baby.AddComponent<DogBaby>();
                return baby;
            }).transform);
            return pool;
        }
    }
}

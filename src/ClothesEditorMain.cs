/*
 * Adds an in-game clothing editor to the character's scene. The first time the "EntrevistaBase"
 * scene loads, a UI prefab is read from an asset bundle in the plugin folder and kept across
 * scenes, and its buttons, toggles and sliders are wired to handlers here. Every handler looks up
 * the character tagged "MainFemaleCharacter" afresh and works through its PiezasDeRopaLoader.
 * Colour sliders tint a parent Image, a toggle picks the garment and sizes the material slider,
 * and "Color Apply" reads that tint, garment and material to re-add the piece. Other buttons add
 * or remove a garment by the number in their name.
 */
using BepInEx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets._ReusableScripts.CuchiCuchi.Ropa;
using Assets._ReusableScripts.Miscellaneous;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using BepInEx.Bootstrap;
using Assets._ReusableScripts.Materiales;
using UnityEngine.EventSystems;

namespace Clothes_Editor
{
    [BepInPlugin("com.dalvilor.clothesEditor", "Clothes Editor", "1.1.0.0")]
    [BepInDependency("com.sinai.unityexplorer", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInProcess("Some Modeling Agency.exe")]
    internal class ClothesEditorMain : BaseUnityPlugin
    {
        /// <summary>
        /// Subscribes once at load; OnSceneLoaded removes the subscription after it has built the
        /// UI.
        /// </summary>
        protected void Awake()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
        }



        // When the Unity Scene activates, it calls this method with the scene, and the mode the scene was loaded in
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Other scenes are ignored, and the handler stays subscribed until this scene loads.
            if (scene.name == "EntrevistaBase")
            {
                // Building is skipped when an object with this name already exists, so a second UI
                // is not made.
                if (GameObject.Find("ClothesEditor") == null)
                {
                    // Reads the "prefabui" bundle from the plugin's own Assets folder, with the
                    // path joined using backslashes.
                    var bundle = AssetBundle.LoadFromFile(Paths.PluginPath + "\\Clothes Editor\\Assets\\prefabui");
                    var obj = Instantiate(bundle.LoadAsset<GameObject>("ClothesEditorUI"));
                    // HideAndDontSave hides the object from the hierarchy and keeps it from being
                    // saved with the scene.
                    obj.hideFlags = HideFlags.HideAndDontSave;
                    obj.AddComponent<ClothesEditorBehaviour>();
                    // The panel starts invisible and ignores clicks; ClothesEditorBehaviour
                    // reveals it when N is pressed.
                    obj.GetComponent<CanvasGroup>().alpha = 0;
                    obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
                    var buttons = obj.GetComponentsInChildren<Button>();
                    foreach (var button in buttons)
                    {
                        // Each iteration's button is captured by the lambda, so every listener
                        // reports its own button.
                        button.onClick.AddListener(() =>
                        {
                            OnButtonClick(button);
                        });
                    }
                    var toggles = obj.GetComponentsInChildren<Toggle>();
                    foreach (var toggle in toggles)
                    {
                        // The new bool value is ignored, so the handler runs when a toggle turns
                        // off as well as when it turns on.
                        toggle.onValueChanged.AddListener((a) =>
                        {
                            onValueChanged(toggle);
                        });
                    }
                    var sliders = obj.GetComponentsInChildren<Slider>();
                    foreach (var slider in sliders)
                    {
                        slider.onValueChanged.AddListener((a) =>
                        {
                            onValueChanged(slider);
                        });
                    }
                    // Keeps the UI alive when later scenes load, so it is built only once.
                    DontDestroyOnLoad(obj);
                    // Unload(false) frees the bundle while the instantiated UI stays in place.
                    bundle.Unload(false);
                    SceneManager.sceneLoaded -= OnSceneLoaded;
                }
            }
        }
        // Whenever a button is clicked, this function will be called. The button passed to this Action is the one pressed.
        protected void OnButtonClick(Button btn)
        {
            try
            {
                // The lookup runs on every click, so a reloaded model is found; without a tagged
                // character nothing happens.
                var character = GameObject.FindGameObjectWithTag("MainFemaleCharacter");
                if (character != null)
                {
                    var cloth = character.GetComponentInChildren<ConjuntoDeRopaLoader>();
                    var pieces = character.GetComponentInChildren<PiezasDeRopaLoader>();
                    // Both loaders must exist, though only the PiezasDeRopaLoader is used after
                    // this check.
                    if (cloth != null && pieces != null)
                    {
                        var generator = new GeneradorDeConjuntosDeRopaAleatoriosFemeninos();

                        if (btn.name == "Color Apply")
                        {
                            // The colour comes from the panel Image that the Red, Green, Blue and
                            // Alpha sliders edit.
                            var color = btn.gameObject.transform.parent.GetComponent<Image>().color;
                            var tgroup = btn.gameObject.transform.root.GetComponentInChildren<ToggleGroup>();
                            // The first ToggleGroup under the UI root holds the garment choice;
                            // with no toggle on, nothing is applied.
                            if (tgroup.AnyTogglesOn())
                            {
                                // Only the first active toggle is used.
                                var activeToggles = tgroup.ActiveToggles().GetEnumerator(); activeToggles.MoveNext();
                                var activeToggle = activeToggles.Current;
                                // The garment id is the text after the first dash in the toggle's
                                // parent name, e.g. "Shirt-12" gives 12; a name with no dash or no
                                // number there throws.
                                var id = Convert.ToInt32(activeToggle.gameObject.transform.parent.name.Split('-')[1]);
                                var materiales = new List<MaterialParaRopaData>();
                                generator.LoadMaterialesParaPrenda(id, materiales);
                                // The slider value indexes the material list. The toggle handler
                                // sets its range to 0..Count-1, and Convert.ToInt32 rounds a
                                // fractional value to the nearest whole number, e.g. 2.6 gives 3.
                                var slider = btn.gameObject.transform.parent.Find("Material Slider").GetComponent<Slider>();
                                var slots = new List<SlotDeMaterialDeRopa>()
                               {
                                     new SlotDeMaterialDeRopa(materiales[Convert.ToInt32(slider.value)].id)
                                     {
                                         añadirUnaCopia = true,
                                         materialSlot = 0,
                                         nextCopiaData = new CopiaDeMaterialData()
                                         {
                                             color = color,
                                             renderQueueAdicion = 0

                                         }
                                     }
                               };

                                // A piece that is already worn is removed first, so the re-add
                                // with the new colour replaces it.
                                if (pieces.Usando(id, true))
                                {
                                    pieces.RemovePieza(id, true, out _);
                                }
                                // Adding runs as a coroutine on the loader itself, and its
                                // completion callback does nothing.
                                pieces.StartCoroutine(pieces.AddPiezaAsync<PiezaDeRopaBase, PiezaDeRopa>(id, slots, r => { }));
                            }
                            else
                            {
                                Debug.Log("CLOTHES EDITOR:No toggles is on");
                                return;
                            }
                        }
                        else
                        {
                            // Any other button is a garment switch named like "Item-7", which
                            // gives id 7; it removes the piece if it is worn and otherwise adds
                            // it.
                            int id = Convert.ToInt32(btn.name.Split('-')[1]);
                            if (pieces.Usando(id, true))
                            {
                                pieces.RemovePieza(id, true, out _);
                            }
                            else
                            {
                                // An empty material list makes materiales[0] throw, which the catch below
                                // logs and rethrows.
                                var materiales = new List<MaterialParaRopaData>();
                                generator.LoadMaterialesParaPrenda(id, materiales);
                                // The piece is added with the garment's first material and a plain
                                // white tint.
                                var slots = new List<SlotDeMaterialDeRopa>()
                               {
                                     new SlotDeMaterialDeRopa(materiales[0].id)
                                     {
                                         añadirUnaCopia = true,
                                         materialSlot = 0,
                                         nextCopiaData = new CopiaDeMaterialData()
                                         {
                                             color = Color.white,
                                             renderQueueAdicion = 0

                                         }
                                     }
                               };

                                pieces.StartCoroutine(pieces.AddPiezaAsync<PiezaDeRopaBase, PiezaDeRopa>(id, slots, r => { }));
                            }
                        }
                    }
                    else
                    {
                        // Only a missing loader is logged; a missing character exits silently.
                        Debug.Log("CLOTHES EDITOR:No Model is present");
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the details, then rethrows so the error still propagates out of the click
                // listener.
                Debug.LogError("CLOTHES EDITOR EXCEPTION : " + e.Message + e.StackTrace + e.Source + e.InnerException + e.Data);
                throw;
            }


        }
        /// <summary>
        /// Fires on every toggle change and points the material slider at the chosen garment's
        /// materials.
        /// </summary>
        protected void onValueChanged(Toggle toggle)
        {
            var character = GameObject.FindGameObjectWithTag("MainFemaleCharacter");
            if (character != null)
            {
                var cloth = character.GetComponentInChildren<ConjuntoDeRopaLoader>();
                var pieces = character.GetComponentInChildren<PiezasDeRopaLoader>();
                if (cloth != null && pieces != null)
                {
                    var generator = new GeneradorDeConjuntosDeRopaAleatoriosFemeninos();
                    var id = Convert.ToInt32(toggle.gameObject.transform.parent.name.Split('-')[1]);
                    var material = new List<MaterialParaRopaData>();
                    generator.LoadMaterialesParaPrenda(id, material);
                    // The slider is reached through fixed child positions from the UI root, so
                    // reordering the prefab breaks this lookup.
                    var slider = toggle.transform.root.GetChild(0).GetChild(0).GetChild(1).Find("Material Slider").GetComponent<Slider>();
                    // For example, four materials give a range of 0 to 3, and the value goes back
                    // to the first material.
                    slider.maxValue = material.Count - 1;
                    slider.value = 0;

                }
            }
        }
        /// <summary>
        /// Handles both the resize slider and the four colour-channel sliders, which are told apart
        /// by name.
        /// </summary>
        protected void onValueChanged(Slider slider)
        {
            if (slider.name == "Resize Slider")
            {
                var camera = slider.transform.parent.GetChild(0).GetChild(0).GetComponent<RectTransform>();
                // Only the height of the first grandchild changes, set to 150 plus the slider
                // value, so a value of 50 gives 200; the width is kept.
                camera.sizeDelta = new Vector2(camera.sizeDelta.x, 150 + slider.value);
            }
            else
            {
                var image = slider.gameObject.transform.parent.GetComponent<Image>();
                // Each channel slider overwrites one component of the parent Image colour and
                // keeps the rest; any other name changes nothing.
                switch (slider.name)
                {
                    case "Red":
                        image.color = new Color(slider.value, image.color.g, image.color.b, image.color.a);
                        break;
                    case "Blue":
                        image.color = new Color(image.color.r, image.color.g, slider.value, image.color.a);
                        break;
                    case "Green":
                        image.color = new Color(image.color.r, slider.value, image.color.b, image.color.a);
                        break;
                    case "Alpha":
                        image.color = new Color(image.color.r, image.color.g, image.color.b, slider.value);
                        break;
                }
            }
        }

    }
}

/*
 * Drives a character customization screen. It waits for CharacterGenerator, creates a generator,
 * and lists every field and item category that has more than one choice. The IMGUI window lets the
 * user step through each choice or randomize. Each change rebuilds the lists and clears
 * usingLatestConfig, and Update rebuilds the character model once the generator's config is ready,
 * then sets the flag again. Four parallel lists share one index per row, and categoryStartIndex
 * marks where field rows end and category rows begin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneScript : MonoBehaviour
{
    /// <summary>
    /// Seconds used to crossfade into a queued non-looping animation.
    /// </summary>
    const float fadeLength = 0.6f;
    const int typeWidth = 100;
    const int buttonWidth = 20;

    CharacterGenerator generator;
    GameObject character;

    /// <summary>
    /// Makes the first rebuild create a fresh model instead of updating an existing one.
    /// </summary>
    bool newCharacterRequested = true; // first request

    /// <summary>
    /// False while a change awaits a rebuild; the GUI disables its controls until Update sets it
    /// back.
    /// </summary>
    public bool usingLatestConfig;

    /// <summary>
    /// When set, it plays once over the idle on the next rebuild and is then cleared.
    /// </summary>
    string nonLoopingAnimationToPlay = null;

    Dictionary<string, string> displayNames = new Dictionary<string, string>();

    // Character customizer
    // Lists of everything involved
    public List<string> fieldList = new List<string>();
    public List<string> categoryList = new List<string>();
    /// <summary>
    /// Items of a category that are missing from this list still appear, but with a star in front
    /// of their display name.
    /// </summary>
    public List<string> availableItemsList = new List<string>();

    /// <summary>
    /// Row labels, selected index, internal names and shown names per row; UpdateFields fills them
    /// in step so one index addresses all four.
    /// </summary>
    List<string> currentFields = new List<string>();
    List<int> currentSelection = new List<int>();
    List<string[]> selections = new List<string[]>();
    List<string[]> selectionsDisplay = new List<string[]>();
    /// <summary>
    /// Chooses between the Finish and Purchase captions; only UpdateFields assigns it, always to
    /// true.
    /// </summary>
    bool configAvailable = true;
    Vector2 ScrollPos;

    int categoryStartIndex;

    IEnumerator Start()
    {
        // Polls once per frame until the generator class reports ready.
        while (!CharacterGenerator.ReadyToUse)
            yield return 0;

        // Pick a random character
        // this function creates a character generator which also
        // downloads the configuration file and assets
        if (PlayerPrefs.HasKey("sex"))
        {
            // Both branches share the "cc-" prefix and the default element list; this one takes
            // its field list from GetCharacterConfig, which returns an empty string.
            generator = CharacterGenerator.CreateWithConfig("cc-", GetCharacterConfig(), "hunter|male|skin01|colorbrown|brownboot|face1|bluejeans|orangevest|beiber|eyebrows01|blueeyes|no_mustache|no_beard|bare|default|");
        }
        else
        {
            generator = CharacterGenerator.CreateWithConfig("cc-", "base|sex|skin|hc|head|hair|eyebrows|eyes|mustache|beard", "hunter|male|skin01|colorbrown|brownboot|face1|bluejeans|orangevest|beiber|eyebrows01|blueeyes|no_mustache|no_beard|bare|default|");
        }
        UpdateFields();
    }

    string GetCharacterConfig()
    {
        return string.Empty;
    }

    public string[] defaultAnims = new string[] { "standingIdleExtra", "NoWeaponStandingIdleLong" };

    /// <summary>
    /// Turns an internal name into a label and caches it: the first letter and any letter after an
    /// underscore are upper-cased and underscores become spaces, so "blue_eyes" gives "Blue Eyes";
    /// other letters keep their case.
    /// </summary>
    string DisplayNames(string index)
    {
        if (!displayNames.ContainsKey(index))
        {
            char[] chars = index.ToCharArray();
            bool upper = true;
            for (int i = 0; i < chars.Length; i++)
            {
                if (upper)
                {
                    chars[i] = System.Char.ToUpper(chars[i]);
                    upper = false;
                }
                else if (chars[i] == '_')
                {
                    chars[i] = ' ';
                    upper = true;
                }
            }

            displayNames.Add(index, new string(chars));
        }
        return displayNames[index];
    }

    void UpdateFields()
    {
        configAvailable = true;
        currentFields.Clear();
        currentSelection.Clear();
        selections.Clear();
        selectionsDisplay.Clear();
        foreach (string s in fieldList)
        {
            int index = CharacterGenerator.fieldNames.IndexOf(s);
            if (index >= 0)
            {
                Dictionary<string, object> sorted = CharacterGenerator.GetSortedElements(generator.currentFieldValues, index);
                // A field with only one option gets no row, since there is nothing to step
                // through.
                if (sorted.Count > 1)
                {
                    currentFields.Add(s);

                    string[] selection = new string[sorted.Count];
                    string[] display = new string[sorted.Count];
                    int j = 0;
                    foreach (string element in sorted.Keys)
                    {
                        // Records the position of the current value as this row's selection.
                        if (generator.currentFieldValues[index] == element)
                            currentSelection.Add(j);
                        selection[j] = element;
                        display[j] = DisplayNames(element);
                        j++;
                    }

                    selections.Add(selection);
                    selectionsDisplay.Add(display);
                }
            }
        }

        // Rows from here on are categories, stepped with ChangeElement rather than ChangeField.
        categoryStartIndex = currentFields.Count;

        Dictionary<string, object> categories = CharacterGenerator.GetSortedCategories(generator.currentFieldValues);
        foreach (string c in categoryList)
        {
            if (categories.ContainsKey(c))
            {
                Dictionary<string, object> items = CharacterGenerator.GetSortedItems(generator.currentFieldValues, c);
                if (items.Count < 2)
                    continue;
                int index = 0;
                List<string> current = new List<string>();
                List<string> display = new List<string>();
                foreach (string item in items.Keys)
                {
                    // Owned and unowned items both advance index, so the selection position
                    // matches array order; unowned ones differ only by the star in their label.
                    if (availableItemsList.Contains(item))
                    {
                        if (generator.GetElementName(c) == item)
                            currentSelection.Add(index);
                        current.Add(item);
                        display.Add(DisplayNames(item));
                        index++;
                    }
                    else // we don't have this item so need to purchase it first
                    {
                        // we add it as the selection name but
                        // add a star to the display name
                        if (generator.GetElementName(c) == item)
                            currentSelection.Add(index);
                        current.Add(item);
                        display.Add("*" + DisplayNames(item));
                        index++;
                    }
                }

                currentFields.Add(c);
                selections.Add(current.ToArray());
                selectionsDisplay.Add(display.ToArray());
            }
        }
    }

    void Update()
    {
        if (generator == null)
            return;
        // Nothing to do until a change is pending and the generator has finished preparing it.
        if (usingLatestConfig)
            return;
        if (!generator.ConfigReady)
            return;

        usingLatestConfig = true;
        if (newCharacterRequested)
        {
            Destroy(character);
            // First build: make a model at this object's pose and loop the first default animation
            // it has.
            character = generator.Generate();
            character.transform.position = transform.position;
            character.transform.localRotation = transform.localRotation;
            foreach (string s in defaultAnims)
            {
                if (character.animation.GetClip(s))
                {
                    character.animation.Play(s);
                    character.animation[s].wrapMode = WrapMode.Loop;
                    break;
                }
            }
            newCharacterRequested = false;
        }
        else
        {
            string name = character.name;
            // Later builds pass the existing model in; a different name means a new model came
            // back, so the idle animation is started again.
            character = generator.Generate(character);
            if (character.name != name)
            {
                foreach (string s in defaultAnims)
                {
                    if (character.animation.GetClip(s))
                    {
                        character.animation.Play(s);
                        character.animation[s].wrapMode = WrapMode.Loop;
                        break;
                    }
                }
            }

            if (nonLoopingAnimationToPlay == null)
                return;

            // Layer 1 lets the one-shot animation play over the looping idle on the default layer.
            character.animation[nonLoopingAnimationToPlay].layer = 1;
            character.animation.CrossFade(nonLoopingAnimationToPlay, fadeLength);

            nonLoopingAnimationToPlay = null;
        }
    }

    void characterCreateWindowFunc(int windowID)
    {
        GUI.enabled = usingLatestConfig;
        ScrollPos = GUILayout.BeginScrollView(ScrollPos, false, false);
        for (int i = 0; i < currentFields.Count; i++)
        {
            GUILayout.BeginVertical();
            GUILayout.Box(DisplayNames(currentFields[i]));
            GUILayout.BeginHorizontal();
            // Rows before categoryStartIndex step a field and later rows step a category item;
            // either way the lists are rebuilt and the flag cleared so Update regenerates.
            if (GUILayout.Button("<", GUILayout.Width(buttonWidth)))
            {
                if (i >= categoryStartIndex)
                    generator.ChangeElement(currentFields[i], false);
                else
                    generator.ChangeField(currentFields[i], false);
                UpdateFields();
                usingLatestConfig = false;
            }
            // Shows the label of the current choice, looked up by row and selected index.
            GUILayout.Box(selectionsDisplay[i][currentSelection[i]]);
            if (GUILayout.Button(">", GUILayout.Width(buttonWidth)))
            {
                if (i >= categoryStartIndex)
                    generator.ChangeElement(currentFields[i], true);
                else
                    generator.ChangeField(currentFields[i], true);
                UpdateFields();
                usingLatestConfig = false;
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.Space(8f);
        }
        GUILayout.EndScrollView();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("Randomize", GUILayout.Width(130), GUILayout.Height(30)))
        {
            // Builds a string such as "|sex|skin" from fieldList and hands it to PrepareConfig.
            string s = string.Empty;
            foreach (string f in fieldList)
                s += "|" + f;
            generator.PrepareConfig(s);
            UpdateFields();
            usingLatestConfig = false;
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUI.enabled = true;
    }

    void OnGUI()
    {
        if (generator == null)
            return;

        GUI.Window(1, new Rect(10, 10, 230, 430), characterCreateWindowFunc, string.Empty);

        GUI.enabled = usingLatestConfig;
        // A 130 by 30 button centred horizontally, 10 pixels above the bottom edge.
        Rect r = new Rect(Screen.width / 2 - 65, Screen.height - 10 - 30, 130, 30);
        if (!usingLatestConfig)
        {
            float progress = generator.CurrentConfigProgress;
            string content = "Loading";
            // Progress of 0.456 shows "Downloading 45%" because the cast truncates; exactly 1
            // shows "Loading".
            if (progress != 1f)
            {
                content = "Downloading " + (int)(progress * 100) + "%";
            }
            GUI.Button(r, content);
        }
        else
        {
            if (configAvailable)
            {
                GUI.Button(r, "Finish");
            }
            else
            {
                GUI.Button(r, "Purchase");
            }
        }

        GUI.enabled = true;
    }
}

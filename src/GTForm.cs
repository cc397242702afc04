using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A form of texts, input fields and buttons. What it holds is described by a <see cref="Setup"/> (made with a
/// <see cref="SetupHelper"/>) and shown with <see cref="SetupForm"/>; the entered values are handed out as
/// <see cref="Data"/>, by variable name. Elements without a prefab are kept as values only.
/// </summary>
public class GTForm : MonoBehaviour
{
    [Header("References")]
    public TMP_Text titleText;
    public Transform elementsParent;
    public Transform buttonsParent;

    [Header("Prefabs")]
    public TMP_Text plainTextPrefab;
    public TMP_InputField textFieldPrefab;
    public TMP_InputField textAreaPrefab;
    public GTFormCheckboxOption checkboxPrefab;
    public GTFormRadioButtonOption radioButtonPrefab;
    public Button buttonPrefab;

    // the setup shown, the current values and per variable what shows a value
    private Setup setup;
    private Data values = new Data();
    private readonly Dictionary<string, Action<string>> valueViews = new Dictionary<string, Action<string>>();
    private readonly List<GameObject> builtObjects = new List<GameObject>();


    /// <summary>
    /// Makes a setup with a title, a message and one submit button; the button (and any submit button added later)
    /// hands the form data to onSubmit.
    /// </summary>
    /// <returns>the helper to add more elements with; its formSetup is the setup</returns>
    public static SetupHelper GenerateBasicForm(GTFormattedLocalizedText title, GTFormattedLocalizedText message, GTFormattedLocalizedText submitLabel, Action<Data> onSubmit)
    {
        SetupHelper helper = new SetupHelper(new Setup(title, onSubmit));
        helper.AddPlainText(message);
        helper.AddSubmitButton(submitLabel);
        return helper;
    }


    /// <summary>
    /// Shows the given setup: removes what was shown before and builds its elements, each with its default value
    /// </summary>
    public void SetupForm(Setup setup)
    {
        if (this.setup != null && this.setup.form == this)
        {
            this.setup.form = null;
        }

        for (int i = 0; i < builtObjects.Count; i++)
        {
            if (builtObjects[i] != null) Destroy(builtObjects[i]);
        }
        builtObjects.Clear();
        valueViews.Clear();
        values = new Data();

        this.setup = setup;
        setup.form = this;

        if (titleText != null)
        {
            titleText.text = TextOf(setup.title);
        }

        Transform elementsTransform = elementsParent != null ? elementsParent : transform;
        for (int i = 0; i < setup.elements.Count; i++)
        {
            setup.elements[i].Build(this, elementsTransform);
        }

        setup.buttons.Build(this, buttonsParent != null ? buttonsParent : transform);
    }

    /// <summary>
    /// Sets the value of a variable, and shows it in its element
    /// </summary>
    public void SetValue(string variable, string value)
    {
        values[variable] = value;

        Action<string> view;
        if (valueViews.TryGetValue(variable, out view))
        {
            view(value);
        }
    }

    /// <summary>
    /// A copy of the current values
    /// </summary>
    public Data GetData()
    {
        return new Data(values);
    }


    private T Place<T>(T prefab, Transform parent) where T : Component
    {
        T copy = Instantiate(prefab, parent);
        copy.gameObject.SetActive(true);
        builtObjects.Add(copy.gameObject);
        return copy;
    }

    private void PlaceText(GTFormattedLocalizedText text, Transform parent)
    {
        if (text == null || plainTextPrefab == null) return;

        Place(plainTextPrefab, parent).text = TextOf(text);
    }

    private static string TextOf(GTFormattedLocalizedText text)
    {
        return text == null || text.LocalizedAsset == null ? "" : text.ToString();
    }


    /// <summary>
    /// The values of a form by variable name; a variable that the form doesn't hold is null.
    /// Checkboxes hold <see cref="bool.TrueString"/> or <see cref="bool.FalseString"/>.
    /// </summary>
    public class Data
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public Data()
        {
        }

        public Data(Data copy)
        {
            foreach (var pair in copy.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        public string this[string variable]
        {
            get
            {
                string value;
                return values.TryGetValue(variable, out value) ? value : null;
            }
            set { values[variable] = value; }
        }

        public override string ToString()
        {
            return string.Join(", ", values.Select(pair => pair.Key + ": " + pair.Value));
        }
    }


    /// <summary>
    /// What a form holds: a title, the elements in order and the buttons, and what a submit does with the data
    /// </summary>
    public class Setup
    {
        public GTFormattedLocalizedText title;
        public readonly List<BaseElement> elements = new List<BaseElement>();
        public readonly GroupElement buttons = new GroupElement();
        public Action<Data> onSubmit;

        /// <summary>
        /// The form that shows this setup; null while it isn't shown
        /// </summary>
        public GTForm form { get; internal set; }

        public Setup(GTFormattedLocalizedText title, Action<Data> onSubmit)
        {
            this.title = title;
            this.onSubmit = onSubmit;
        }

        /// <summary>
        /// The values of the form that shows this setup, or the default values when it isn't shown
        /// </summary>
        public Data GetData()
        {
            if (form != null && form.setup == this)
            {
                return form.GetData();
            }

            Data data = new Data();
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].WriteDefault(data);
            }
            return data;
        }

        /// <summary>
        /// Hands the current data to <see cref="onSubmit"/>
        /// </summary>
        public void Submit()
        {
            onSubmit?.Invoke(GetData());
        }
    }


    /// <summary>
    /// Adds elements to a <see cref="Setup"/>: texts and fields in order, buttons to <see cref="buttons"/>
    /// </summary>
    public class SetupHelper
    {
        public Setup formSetup { get; private set; }

        /// <summary>
        /// The buttons of the form, in order
        /// </summary>
        public GroupElement buttons => formSetup.buttons;

        public SetupHelper(Setup formSetup)
        {
            this.formSetup = formSetup;
        }

        /// <summary>
        /// A one-line text input
        /// </summary>
        /// <param name="characterLimit">the most characters that can be entered; 0 for no limit</param>
        public void AddTextField(GTFormattedLocalizedText label, string variable, string defaultValue = null, int characterLimit = 0)
        {
            formSetup.elements.Add(new TextFieldElement(label, variable, defaultValue, characterLimit, false, 0f));
        }

        /// <summary>
        /// A multi-line text input
        /// </summary>
        /// <param name="height">the height of the input area</param>
        /// <param name="characterLimit">the most characters that can be entered; 0 for no limit</param>
        public void AddTextArea(GTFormattedLocalizedText label, string variable, string defaultValue = null, float height = 100f, int characterLimit = 0)
        {
            formSetup.elements.Add(new TextFieldElement(label, variable, defaultValue, characterLimit, true, height));
        }

        public void AddCheckbox(GTFormattedLocalizedText label, string variable, bool defaultValue = false)
        {
            formSetup.elements.Add(new CheckboxElement(label, variable, defaultValue));
        }

        public void AddPlainText(GTFormattedLocalizedText text)
        {
            formSetup.elements.Add(new TextElement(text));
        }

        /// <summary>
        /// A choice of one of the options
        /// </summary>
        /// <param name="valueOf">the value the variable gets when the option is chosen</param>
        /// <param name="labelOf">the text shown for the option</param>
        /// <param name="defaultValue">the value of the option chosen at first; null for none</param>
        public void AddRadioButtons<T>(GTFormattedLocalizedText label, string variable, IEnumerable<T> options, Func<T, string> valueOf, Func<T, string> labelOf, string defaultValue = null)
        {
            var optionPairs = options.Select(o => new KeyValuePair<string, string>(valueOf(o), labelOf(o))).ToList();
            formSetup.elements.Add(new RadioButtonsElement(label, variable, optionPairs, defaultValue));
        }

        /// <summary>
        /// A button that only calls onClick
        /// </summary>
        public void AddCustomButton(GTFormattedLocalizedText label, Action onClick)
        {
            buttons.subelements.Add(new ButtonElement(label, onClick));
        }

        /// <summary>
        /// A button that submits the form data and then calls onClick
        /// </summary>
        public void AddSubmitButton(GTFormattedLocalizedText label, Action onClick = null)
        {
            Setup setup = formSetup;
            buttons.subelements.Add(new ButtonElement(label, () =>
            {
                setup.Submit();
                onClick?.Invoke();
            }));
        }
    }


    /// <summary>
    /// A part of a form; elements with a variable hold a value in the form data
    /// </summary>
    public abstract class BaseElement
    {
        public GTFormattedLocalizedText labelText;
        public string variable;

        /// <summary>
        /// Shows the element in the form and gives its variable the default value
        /// </summary>
        public abstract void Build(GTForm form, Transform parent);

        /// <summary>
        /// Writes the default value of the variable, if any
        /// </summary>
        public virtual void WriteDefault(Data data)
        {
        }
    }

    public class TextElement : BaseElement
    {
        public TextElement(GTFormattedLocalizedText text)
        {
            labelText = text;
        }

        public override void Build(GTForm form, Transform parent)
        {
            form.PlaceText(labelText, parent);
        }
    }

    public class TextFieldElement : BaseElement
    {
        public string defaultValue;
        public int characterLimit;
        public bool multiline;
        public float height;

        public TextFieldElement(GTFormattedLocalizedText label, string variable, string defaultValue, int characterLimit, bool multiline, float height)
        {
            labelText = label;
            this.variable = variable;
            this.defaultValue = defaultValue ?? "";
            this.characterLimit = characterLimit;
            this.multiline = multiline;
            this.height = height;
        }

        public override void WriteDefault(Data data)
        {
            data[variable] = defaultValue;
        }

        public override void Build(GTForm form, Transform parent)
        {
            WriteDefault(form.values);
            form.PlaceText(labelText, parent);

            TMP_InputField prefab = multiline ? form.textAreaPrefab : form.textFieldPrefab;
            if (prefab == null) return;

            TMP_InputField field = form.Place(prefab, parent);
            field.characterLimit = characterLimit;
            field.text = defaultValue;
            if (multiline)
            {
                RectTransform rect = (RectTransform) field.transform;
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
            }

            field.onValueChanged.AddListener(text => form.values[variable] = text);
            form.valueViews[variable] = value => field.text = value ?? "";
        }
    }

    public class CheckboxElement : BaseElement
    {
        public bool defaultValue;

        public CheckboxElement(GTFormattedLocalizedText label, string variable, bool defaultValue)
        {
            labelText = label;
            this.variable = variable;
            this.defaultValue = defaultValue;
        }

        public override void WriteDefault(Data data)
        {
            data[variable] = defaultValue.ToString();
        }

        public override void Build(GTForm form, Transform parent)
        {
            WriteDefault(form.values);
            if (form.checkboxPrefab == null) return;

            GTFormCheckboxOption checkbox = form.Place(form.checkboxPrefab, parent);
            checkbox.label.text = TextOf(labelText);
            checkbox.toggle.isOn = defaultValue;

            checkbox.toggle.onValueChanged.AddListener(isOn => form.values[variable] = isOn.ToString());
            form.valueViews[variable] = value =>
            {
                bool isOn;
                checkbox.toggle.isOn = bool.TryParse(value, out isOn) && isOn;
            };
        }
    }

    public class RadioButtonsElement : BaseElement
    {
        // value and label of each option
        public List<KeyValuePair<string, string>> options;
        public string defaultValue;

        public RadioButtonsElement(GTFormattedLocalizedText label, string variable, List<KeyValuePair<string, string>> options, string defaultValue)
        {
            labelText = label;
            this.variable = variable;
            this.options = options;
            this.defaultValue = defaultValue;
        }

        public override void WriteDefault(Data data)
        {
            data[variable] = defaultValue;
        }

        public override void Build(GTForm form, Transform parent)
        {
            WriteDefault(form.values);
            form.PlaceText(labelText, parent);
            if (form.radioButtonPrefab == null) return;

            var toggles = new List<KeyValuePair<string, Toggle>>();
            for (int i = 0; i < options.Count; i++)
            {
                string optionValue = options[i].Key;
                GTFormRadioButtonOption option = form.Place(form.radioButtonPrefab, parent);
                option.label.text = options[i].Value;
                option.toggle.isOn = optionValue == defaultValue;
                option.toggle.onValueChanged.AddListener(isOn =>
                {
                    // choosing an option sets the variable, which switches the other options off
                    if (isOn && form.values[variable] != optionValue) form.SetValue(variable, optionValue);
                });
                toggles.Add(new KeyValuePair<string, Toggle>(optionValue, option.toggle));
            }

            form.valueViews[variable] = value =>
            {
                for (int i = 0; i < toggles.Count; i++)
                {
                    toggles[i].Value.isOn = toggles[i].Key == value;
                }
            };
        }
    }

    public class ButtonElement : BaseElement
    {
        public Action onPress;

        public ButtonElement(GTFormattedLocalizedText label, Action onPress)
        {
            labelText = label;
            this.onPress = onPress;
        }

        public override void Build(GTForm form, Transform parent)
        {
            if (form.buttonPrefab == null) return;

            Button button = form.Place(form.buttonPrefab, parent);
            TMP_Text label = button.GetComponentInChildren<TMP_Text>();
            if (label != null) label.text = TextOf(labelText);
            button.onClick.AddListener(() => onPress?.Invoke());
        }
    }

    /// <summary>
    /// Elements kept together, such as the buttons of a form
    /// </summary>
    public class GroupElement : BaseElement
    {
        public readonly List<BaseElement> subelements = new List<BaseElement>();

        public override void Build(GTForm form, Transform parent)
        {
            for (int i = 0; i < subelements.Count; i++)
            {
                subelements[i].Build(form, parent);
            }
        }
    }
}

/*
 * Keeps a person's height in two number fields, metres and centimetres or feet and inches, with
 * toggle buttons to switch between the two unit systems. Start restores the saved height and units
 * from PlayerPrefs, or falls back to a default. SetUnits recolours the buttons, relabels the
 * fields and converts the values. OnChangeHeight carries overflow into the larger unit and caps
 * it, and every change is saved to PlayerPrefs together with the unit flag. The conversions round
 * to whole inches or centimetres, so a round trip can drift by one.
 */
using UnityEngine;
using UnityEngine.UI;

public class HamburgerMenu : MonoBehaviour
{

    [SerializeField] private Image _metricButton;
    [SerializeField] private Image _imperialButton;
    [SerializeField] private Color _activeColor;
    [SerializeField] private Color _inactiveColor;

    [SerializeField] private InputField _mInput;
    [SerializeField] private InputField _cmInput;

    [SerializeField] private Text _mft;
    [SerializeField] private Text _cmin;

    private Vector2 _defaultHeightMetric = new Vector2(1, 20);   //m, cm
    private Vector2 _defaultHeightImperial = new Vector2(5, 6); //ft, in
    private bool _isMetric = true;

    void Start()
    {
        // Load height if saved
        bool loaded = LoadHeight();

        // Otherwise use default
        if (!loaded)
        {
            // _isMetric is still at its initial true here, because LoadHeight leaves it untouched
            // when nothing is saved.
            if (_isMetric)
            {
                _mInput.text = MetricToImperial(_defaultHeightMetric).x.ToString();
                _cmInput.text = MetricToImperial(_defaultHeightMetric).y.ToString();
                // Flipping the flag first stops SetUnits(true) from returning early, so the icons
                // and labels get refreshed. Traced: 1 m 20 cm is 120 cm, which rounds to 47 in,
                // shown as 3 and 11. SetUnits converts that back to 47 in, 119 cm, and the fields
                // end up at 1 and 19 before being saved.
                _isMetric = false;
                SetUnits(true);
            }
            else
            {
                _mInput.text = _defaultHeightMetric.x.ToString();
                _cmInput.text = _defaultHeightMetric.y.ToString();
                _isMetric = true;
                SetUnits(false);
            }
        }
    }

    /// <summary>
    /// Set current units
    /// </summary>
    /// <param name="metric">Set metric to true or imperial as false</param>
    public void SetUnits(bool metric)
    {
        SetUnits(metric, true);
    }

    /// <summary>
    /// Set current units
    /// </summary>
    /// <param name="metric">Set metric to true or imperial as false</param>
    /// <param name="save">Save height to playerprefs when changing units</param>
    public void SetUnits(bool metric, bool save)
    {
        // When the units already match, nothing changes, not even the icon colours.
        if (_isMetric == metric)
        {
            return;
        }
        _isMetric = metric;

        // Changing icon colors
        _metricButton.color = _isMetric ? _activeColor : _inactiveColor;
        _imperialButton.color = _isMetric ? _inactiveColor : _activeColor;

        // Changing m/ft text
        if (_isMetric)
        {
            _mft.text = "m";
            _cmin.text = "cm";
        }
        else
        {
            _mft.text = "ft";
            _cmin.text = "in";
        }
        // Change inputs
        if (save)
        {
            // float.Parse throws a FormatException when a field holds no number, for example when
            // it is empty.
            Vector2 size = new Vector2(float.Parse(_mInput.text), float.Parse(_cmInput.text));
            size = _isMetric ? ImperialToMetric(size) : MetricToImperial(size);
            _mInput.text = size.x.ToString();
            _cmInput.text = size.y.ToString();
            SaveHeight();
        }
    }

    /// <summary>
    /// Check height input validity and write corrected one and save height
    /// </summary>
    public void OnChangeHeight()
    {
        int mInput;
        int.TryParse(_mInput.text, out mInput);
        int cmInput;
        int.TryParse(_cmInput.text, out cmInput);

        if (_isMetric)
        {
            // Both values are ints, so the division truncates. For example 1 m 250 cm becomes 3 m
            // 50 cm, and metres are then capped at 9.
            mInput += Mathf.FloorToInt(cmInput / 100);
            cmInput = Mathf.RoundToInt(cmInput % 100);
            if (mInput > 9)
            {
                mInput = 9;
            }
            _mInput.text = mInput.ToString();
            _cmInput.text = cmInput.ToString();
        }
        else
        {
            // Same carry with 12 inches to the foot, for example 5 ft 30 in becomes 7 ft 6 in.
            mInput += Mathf.FloorToInt(cmInput / 12);
            cmInput = Mathf.RoundToInt(cmInput % 12);
            if (mInput > 9)
            {
                mInput = 9;
            }
            _mInput.text = mInput.ToString();
            _cmInput.text = cmInput.ToString();
        }
        
        SaveHeight();
    }

    /// <summary>
    /// Save height in the current units along with the unit setting
    /// </summary>
    private void SaveHeight()
    {
        int mInput;
        // A field that fails to parse is saved as 0.
        int.TryParse(_mInput.text, out mInput);
        int cmInput;
        int.TryParse(_cmInput.text, out cmInput);

        PlayerPrefs.SetInt("units_metric", _isMetric ? 1 : 0);
        PlayerPrefs.SetInt("units_m", mInput);
        PlayerPrefs.SetInt("units_cm", cmInput);
    }

    /// <summary>
    /// Load saved height and units
    /// </summary>
    private bool LoadHeight()
    {
        if (!PlayerPrefs.HasKey("units_metric"))
        {
            return false;
        }
        _mInput.text = PlayerPrefs.GetInt("units_m").ToString();
        _cmInput.text = PlayerPrefs.GetInt("units_cm").ToString();
        // The flag is set to the opposite of the saved units so the SetUnits call below passes its
        // early-return check. Passing save=false refreshes the icons and labels without converting
        // numbers that are already stored in those units.
        _isMetric = (PlayerPrefs.GetInt("units_metric") == 1 ? false : true);
        SetUnits(PlayerPrefs.GetInt("units_metric") == 1 ? true : false, false);

        return true;
    }

    public Vector2 MetricToImperial(Vector2 m)
    {
        // Rounds to whole inches. For example (1, 20) gives 120 cm, which is 47 in, returned as
        // (3, 11).
        float cm = m.x * 100 + m.y;

        float inch = MetricToImperial(cm);
        float feet = Mathf.Floor(inch / 12);
        inch = inch % 12;

        return new Vector2(feet, inch);
    }

    public float MetricToImperial(float cm)
    {
        return Mathf.Round(cm / 2.54f);
    }

    public Vector2 ImperialToMetric(Vector2 feet)
    {
        // For example (5, 6) gives 66 in, which is 167.64 cm and rounds to 168, returned as (1,
        // 68).
        float inch = feet.x * 12 + feet.y;

        float cm = ImperialToMetric(inch);
        float m = Mathf.Floor(cm / 100);
        cm = cm % 100;

        return new Vector2(m, cm);
    }

    public float ImperialToMetric(float inch)
    {
        return Mathf.Round(inch * 2.54f);
    }

}

using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays a right-to-left Text out line by line for the left-to-right text renderer.
/// </summary>
public class RightToLeftText : MonoBehaviour
{
    private Text _text;
    private string _logicalText;
    private string _shownText;

    public bool IsMultiline
    {
        get { return GetComponent<IsMultiline>() != null; }
    }

    public void OnAddComponent()
    {
        Execute();
    }

    // A text set since the last layout is the new text to lay out; running twice changes nothing.
    public void Execute()
    {
        if (GetComponent<IgnoreRTL>() != null)
        {
            return;
        }
        if (_text == null)
        {
            _text = GetComponent<Text>();
        }
        if (_text.text != _shownText)
        {
            _logicalText = _text.text ?? string.Empty;
        }

        string[] lines = _logicalText.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = ReverseLine(lines[i]);
        }
        _shownText = string.Join("\n", lines);
        _text.text = _shownText;
    }

    // Reversed, but runs of Latin letters and digits keep their order, and brackets are mirrored.
    private static string ReverseLine(string line)
    {
        StringBuilder sb = new StringBuilder(line.Length);
        int i = line.Length - 1;
        while (i >= 0)
        {
            int end = i;
            while (i >= 0 && line[i] < 0x0590 && char.IsLetterOrDigit(line[i]))
            {
                i--;
            }
            if (i < end)
            {
                sb.Append(line, i + 1, end - i);
                continue;
            }
            char c = line[i--];
            sb.Append(c == '(' ? ')' : c == ')' ? '(' : c);
        }
        return sb.ToString();
    }
}

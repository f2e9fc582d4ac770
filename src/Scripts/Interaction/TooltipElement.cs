/*
 * Tooltips are UI Toolkit elements. Each addLine appends one named StatusElement row to a
 * TooltipElement, so that Q can find the row later to update it.
 */
using UnityEngine.UIElements;

public interface TooltipProvider
{
    TooltipElement createTooltip();
    void updateTooltip(TooltipElement tooltip);
}

public class TooltipElement : VisualElement
{
    public string title;

    public void addLine(string name, string label, string status)
    {
        this.Add(new StatusElement { name = name, label = label, status = status });
    }
}

public class StatusElement : VisualElement
{
    public string label;
    public string status;
    public bool correct;

    public void SetCorrectness(bool correct)
    {
        this.correct = correct;
    }
}

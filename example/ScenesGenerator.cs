using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The level generator: the platform panels snap in edit mode, the edge details don't.</summary>
    static void Generator()
    {
        var gen = Add<LevelGenerator>(Obj("LevelGenerator"));
        foreach (var part in new[] { "Platform_MidPanel", "Platform_MidPanel_Right", "Platform_MidPanel_Left", "Platform_MidPanel_Top", "Platform_MidPanel_Bottom", "EdgeDetail_Left", "EdgeDetail_Mid", "EdgeDetail_Right" })
        {
            var go = Obj(part, prefabs.gameObject);
            // Only the platform panels get EditModeSnap; the edge details stay unsnapped.
            if (part.StartsWith("Platform")) go.AddComponent<EditModeSnap>();
            // Each part's name is also the LevelGenerator field it fills.
            Set(gen, part, go);
        }
        // Only spawned mid panels, named with "(Clone)", are listed; the template is not. A panel
        // at x 2, y -1 with scale 3 by 1 reads "x 2.00 to 5.00, top 0.00".
        Add<View>(Obj("View"), "Text", (Func<string>)(() => string.Join("\n", gen.transform.Cast<Transform>().Where(t => t.name == "Platform_MidPanel(Clone)")
            .Select((t, i) => "platform " + (i + 1) + ": x " + t.position.x.ToString("0.00") + " to " + (t.position.x + t.localScale.x).ToString("0.00")
                + ", top " + (t.position.y + t.localScale.y).ToString("0.00") + ", height " + t.localScale.y.ToString("0.00")))
            + "\nparts " + gen.transform.childCount + ", snapping on " + gen.GetComponentsInChildren<EditModeSnap>().Count(s => s.enabled)));
    }
}

/*
 * Lays out UI text so the generator cannot wrap lines at half-width spaces. When the flag is on,
 * OnPopulateMesh records where each space is and rewrites m_Text with '|' in place of every space.
 * The cached generator then lays out that text, and its quads are copied into the mesh except
 * those at the recorded positions, so the '|' glyphs never show. The rewritten text is cached, so
 * the scan runs again only after new text is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TextCustom : Text
{
    private int[] m_whiteSpaceIndexies;
    private const char m_tempCharacter = '|';

    /// <summary>
    /// True (the default) takes the custom path; false falls back to the base Text layout.
    /// </summary>
    [Tooltip("半角スペースで自動改行する機能を無効にするか")]
    [SerializeField]
    private bool m_isIgnoreAutoSpaceNewLine = true;

    private readonly UIVertex[] m_TempVerts = new UIVertex[4];
    /// <summary>
    /// Text as last rewritten; a differing m_Text means newly set text that still holds real
    /// spaces.
    /// </summary>
    private string m_replacedText = string.Empty;

    protected TextCustom()
    {
    }


    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        if (m_isIgnoreAutoSpaceNewLine == false)
        {
            base.OnPopulateMesh(toFill);
            return;
        }

        if (font == null)
        {
            return;
        }

        if (m_Text != m_replacedText)
        {
            // Example: "a b" gives indices [1] and becomes "a|b", so the second quad, vertices 4
            // to 7, is skipped below.
            m_whiteSpaceIndexies = AnyIndexOf(m_Text);
            m_Text = m_Text.Replace(' ', m_tempCharacter);
            m_replacedText = m_Text;
        }

        // We don't care if we the font Texture changes while we are doing our Update.
        // The end result of cachedTextGenerator will be valid for this instance.
        // Otherwise we can get issues like Case 619238.
        m_DisableFontTextureRebuiltCallback = true;

        var size = rectTransform.rect.size;
        var settings = GetGenerationSettings(size);
        cachedTextGenerator.Populate(text, settings);

        var rect = rectTransform.rect;
        var textAnchorPivot = GetTextAnchorPivot(alignment);
        var refPoint = Vector2.zero;
        refPoint.x = textAnchorPivot.x == 1.0 ? rect.xMax : rect.xMin;
        refPoint.y = textAnchorPivot.y == 0.0 ? rect.yMin : rect.yMax;
        var roundingOffset = PixelAdjustPoint(refPoint) - refPoint;
        var verts = cachedTextGenerator.verts;
        var unitsPerPixel = 1f / pixelsPerUnit;
        // The final four vertices from the generator are left out of the mesh.
        var count = verts.Count - 4;

        toFill.Clear();
        if (roundingOffset != Vector2.zero)
        {
            for (var i = 0; i < count; ++i)
            {
                // Vertices arrive four per quad; quad i/4 is taken as the character at that index
                // of the text.
                var tempVertsIndex = i & 3;
                m_TempVerts[tempVertsIndex] = verts[i];
                m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
                m_TempVerts[tempVertsIndex].position.x += roundingOffset.x;
                m_TempVerts[tempVertsIndex].position.y += roundingOffset.y;
                if (tempVertsIndex == 3)
                {
                    var index = i / 4;
                    var isMatchTempIndex = IsMatchTempIndex(index);

                    if (isMatchTempIndex)
                    {
                        continue;
                    }

                    toFill.AddUIVertexQuad(m_TempVerts);
                }
            }
        }
        else
        {
            for (var j = 0; j < count; ++j)
            {
                var tempVertsIndex = j & 3;
                m_TempVerts[tempVertsIndex] = verts[j];
                m_TempVerts[tempVertsIndex].position *= unitsPerPixel;

                if (tempVertsIndex == 3)
                {
                    var index = j / 4;
                    var isMatchTempIndex = IsMatchTempIndex(index);

                    if (isMatchTempIndex)
                    {
                        continue;
                    }

                    toFill.AddUIVertexQuad(m_TempVerts);
                }
            }
        }
        m_DisableFontTextureRebuiltCallback = false;
    }


    private int[] AnyIndexOf(string text, char temp = ' ')
    {
        var result = new List<int>();

        // Collects the ascending positions of every temp character; no match gives an empty array.
        for (var i = 0; i < text.Length; i++)
        {
            if (text[i] != temp)
            {
                continue;
            }
            result.Add(i);
        }

        return result.ToArray();
    }


    private bool IsMatchTempIndex(int index)
    {
        // Null before the first rewrite, so no quad is skipped.
        if (m_whiteSpaceIndexies == null)
        {
            return false;
        }

        return 0 <= System.Array.IndexOf(m_whiteSpaceIndexies, index);
    }
}

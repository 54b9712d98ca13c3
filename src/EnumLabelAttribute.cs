/*
 * Attribute holding a display label and an optional int order list for an enum field or property;
 * order defaults to empty.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class EnumLabelAttribute : PropertyAttribute
{
    public string label;
    public int[] order = new int[0];

    public EnumLabelAttribute (string label) {
        this.label = label;
    }

    public EnumLabelAttribute (string label, params int[] order) {
        this.label = label;
        this.order = order;
    }
}

using System;
using UnityEngine;

// A property with a fixed value, as listed by a unique or set item definition. The data names
// the property by its Resources path (propertyPath); it is loaded the first time it is read.
[Serializable]
public class PropertyValue {
    public string propertyPath;
    public int value;

    private PropertyClass loadedProperty;

    public PropertyClass property {
        get {
            if (loadedProperty == null && !string.IsNullOrEmpty(propertyPath)) { loadedProperty = PropertyClass.Load(propertyPath); }
            return loadedProperty;
        }
        set { loadedProperty = value; }
    }
}

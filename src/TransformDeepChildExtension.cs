/*
 * Finds a descendant by name depth-first: direct children via Transform.Find first, then each
 * subtree in order; returns the first match or null.
 */
using UnityEngine;

public static class TransformDeepChildExtension{
    public static Transform FindDeepChild(this Transform aParent, string aName){
        Transform result = aParent.Find(aName);
        if (result != null){
            return result;
        }
        foreach(Transform child in aParent){
            result = child.FindDeepChild(aName);
            if (result != null){
                return result;
            }
        }
        return null;
    }
}

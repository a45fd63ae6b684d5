/*
 * Reparents this object under a socket chosen by a UT6Data.Genero value, using a lookup built in
 * Awake from the inspector list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterBasedParent : MonoBehaviour
{
    public List<CharacterTypeAndParentTransform> characterTypesAndParentTransforms;
    private Dictionary<UT6Data.Genero ,Transform> characterTypesAndParentTransformsDict;
    public UT6Data.Genero characterType;

    [Serializable]
    public struct CharacterTypeAndParentTransform
    {
        public UT6Data.Genero type;
        public Transform parentTransform;
    }

    private void Awake()
    {

        characterTypesAndParentTransformsDict = new Dictionary<UT6Data.Genero, Transform>();

        foreach (CharacterTypeAndParentTransform characterTypeAndItsParentTransform in characterTypesAndParentTransforms)
        {
            // Add throws on a repeated type, so each type may appear only once in the list.
            characterTypesAndParentTransformsDict.Add(characterTypeAndItsParentTransform.type, characterTypeAndItsParentTransform.parentTransform);
        }
    }


    public void InitSocketEnparentation(UT6Data.Genero type)
    {
        characterType = type;
        // A type missing from the list throws here, and this call needs Awake to have run first.
        transform.SetParent(characterTypesAndParentTransformsDict[characterType]);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        // Resets the local pose so the object sits exactly on the socket.
        transform.localScale = Vector3.one;
    }

   
}

/*
 * A map scene's id and name, with its chapter ids and the matching chapter objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSceneInfo
{
    public int id;
    public string name;
    public List<int> ChapterIds = new List<int>();
    public List<ChapterInfo> ChapterList = new List<ChapterInfo>(); 
}

/*
 * Declares the report award row in the global namespace, holding an id and its awards.
 */
using UnityEngine;

[System.Serializable]
public class lanvaza_report_award
{
    public int id;
    public Report_Award[] awards;
}

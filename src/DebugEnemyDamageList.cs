/*
 * Pressing D writes every enemy's pending incoming-damage list, one block per enemy, into
 * Debug.txt under the data path, replacing any earlier file.
 */
using System.IO;
using UnityEngine;

public class DebugEnemyDamageList : MonoBehaviour
{
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.D))
        {
            string total = "";
            foreach (Enemy e in FindObjectsOfType<Enemy>())
            {
                total += e.incoming_damage_tracker.DebugList();
                total += System.Environment.NewLine;
            }
            StreamWriter writer = File.CreateText(Application.dataPath + "\\Debug.txt");
            writer.Write(total);
            writer.Close();
        }
    }
}

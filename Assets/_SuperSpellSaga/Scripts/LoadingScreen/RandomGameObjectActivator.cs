/*
 * On Start, activates one randomly chosen object from the Random array, doing nothing when the
 * array is null or empty.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets._SuperSpellSaga.Scripts.LoadingScreen
{
  public class RandomGameObjectActivator : MonoBehaviour
  {
    public GameObject[] Random;

    private void Start()
    {
      if (Random == null || Random.Length == 0)
      {
        return;
      }
      Random[UnityEngine.Random.Range(0, Random.Length)].SetActive(true);
    }
  }
}

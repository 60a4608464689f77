/*
 * Destroy state for weather, with no behavior beyond CharacterStateBase.
 */
using UnityEngine;
using GameFramework;

public  class WeatherStateDestroy :CharacterStateBase
{

}

/*
 * An empty behaviour; Match builds one and hands it to the rules.
 */
using UnityEngine;

public class WeatherManager : MonoBehaviour {
}

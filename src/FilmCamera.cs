/*
 * A component whose Start and Update do nothing.
 */
using UnityEngine;

public class FilmCamera : MonoBehaviour{

    void Start(){
        
    }

    void Update(){
    }
}

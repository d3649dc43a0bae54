using UnityEngine;

public class DALTELIX_MD5 {

}

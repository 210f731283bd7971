using Ionic.Zlib;
using UnityEngine;
using HTTP;

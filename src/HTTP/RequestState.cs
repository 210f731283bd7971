/*
 * Names three request stages: waiting, reading and done.
 */
using Ionic.Zlib;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;

namespace HTTP
{
	public enum RequestState
	{
		Waiting,
		Reading,
		Done
	}
}

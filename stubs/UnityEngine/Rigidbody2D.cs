// Part of the stand-in for the Unity engine: a 2D body moved by the game, whose colliders report the contacts they
// enter and leave (no forces, gravity or collision response).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A 2D body. Each fixed step, after FixedUpdate, it takes the position asked for by <see cref="MovePosition"/>,
	/// then its colliders (on its object and under it) are tested against every other 2D collider by their shapes:
	/// a contact that begins sends OnCollisionEnter2D (OnTriggerEnter2D when either collider is a trigger), and one
	/// that ends sends OnCollisionExit2D (OnTriggerExit2D), to the scripts of the body's object and of the other
	/// collider's object.
	/// </summary>
	public class Rigidbody2D : Component
	{
		#region Fields

		private Vector2? m_PendingPosition;
		private HashSet<(Collider2D Own, Collider2D Other)> m_Contacts = new HashSet<(Collider2D Own, Collider2D Other)>();

		#endregion

		#region Properties

		/// <summary>The body's position in the world's x-y plane.</summary>
		public Vector2 position
		{
			get { return transform.position; }
		}

		#endregion

		#region Public API

		/// <summary>Moves the body to the position at the next fixed step.</summary>
		public void MovePosition(Vector2 position)
		{
			m_PendingPosition = position;
		}

		#endregion

		#region Simulation

		/// <summary>The fixed step's physics: moves every body, then reports the contacts begun and ended.</summary>
		internal static void Simulate()
		{
			Rigidbody2D[] bodies = FindObjectsOfType<Rigidbody2D>();
			foreach (Rigidbody2D body in bodies)
			{
				if (body.m_PendingPosition.HasValue)
				{
					Vector2 target = body.m_PendingPosition.Value;
					body.m_PendingPosition = null;
					body.transform.position = new Vector3(target.x, target.y, body.transform.position.z);
				}
			}

			Collider2D[] colliders = FindObjectsOfType<Collider2D>();
			foreach (Rigidbody2D body in bodies)
			{
				body.UpdateContacts(colliders);
			}
		}

		private void UpdateContacts(Collider2D[] colliders)
		{
			List<Collider2D> own = new List<Collider2D>(GetComponentsInChildren<Collider2D>());
			HashSet<(Collider2D Own, Collider2D Other)> contacts = new HashSet<(Collider2D Own, Collider2D Other)>();
			foreach (Collider2D mine in own)
			{
				foreach (Collider2D other in colliders)
				{
					if (!own.Contains(other) && mine.IsTouching(other))
					{
						contacts.Add((mine, other));
					}
				}
			}

			HashSet<(Collider2D Own, Collider2D Other)> previous = m_Contacts;
			m_Contacts = contacts;
			foreach ((Collider2D Own, Collider2D Other) contact in previous)
			{
				if (!contacts.Contains(contact) && contact.Own != null && contact.Other != null)
				{
					Tell(contact, "Exit2D");
				}
			}
			foreach ((Collider2D Own, Collider2D Other) contact in contacts)
			{
				if (!previous.Contains(contact))
				{
					Tell(contact, "Enter2D");
				}
			}
		}

		/// <summary>Tells both objects of the contact's beginning ("Enter2D") or end ("Exit2D").</summary>
		private void Tell((Collider2D Own, Collider2D Other) contact, string phase)
		{
			bool trigger = contact.Own.isTrigger || contact.Other.isTrigger;
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
			{
				MessageCache.Send(script, message, trigger ? (object)contact.Other : new Collision2D(contact.Other));
			}
			foreach (MonoBehaviour script in contact.Other.gameObject.GetComponents<MonoBehaviour>())
			{
				MessageCache.Send(script, message, trigger ? (object)contact.Own : new Collision2D(contact.Own));
			}
		}

		#endregion
	}
}

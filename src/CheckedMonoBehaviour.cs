using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// On Awake, sets each [AutoLink] field to the component of its type on the same object, reports each
/// public field left null, or 0 without [CanBeZero], then calls OnAwake.
/// </summary>
public class CheckedMonoBehaviour : MonoBehaviour {

	private void Awake() {
		for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (field.IsDefined(typeof(AutoLinkAttribute), false)) {
					field.SetValue(this, gameObject.GetComponent(field.FieldType));
				}
				object value = field.GetValue(this);
				if (field.IsPublic && (value == null || (!field.IsDefined(typeof(CanBeZeroAttribute), false) && value is 0 or 0f))) {
					Debug.LogError(type.Name + "." + field.Name + " is not set on " + gameObject.name);
				}
			}
		}
		OnAwake();
	}

	protected virtual void OnAwake() {
	}

}

/*
 * Extension methods that change one component of a Transform's local or world position, Euler
 * angles or local scale, of a Rigidbody's velocity, or the alpha of a Text, Image or Material
 * color. Each reads the current vector or color, builds a new value that keeps every other
 * component, and assigns it back in one write. These properties return copies, so one field of the
 * copy cannot be set in place. Add variants add to the current component; Set variants replace it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 設定
/// </summary>
public static class DateSetting
{
	#region Transform

	/// <summary>
	/// Y軸加減
	/// </summary>
	public static void AddLocalPositionY(this Transform transform, float y)
	{
		// Offsets rather than replaces: localPosition (2, 3, 0) with y = -1.5 becomes (2, 1.5, 0).
		Vector3 SetToPosition = new Vector3(
			transform.localPosition.x,
			transform.localPosition.y + y,
			transform.localPosition.z);
		transform.localPosition = SetToPosition;
	}

	/// <summary>
	/// 本地位置隨之變動
	/// </summary>
	public static void SetLocalPositionX(this Transform transform, float x)
	{
		// Local values are relative to the parent; with no parent they equal the world values.
		Vector3 SetToPosition = new Vector3(
			x,
			transform.localPosition.y,
			transform.localPosition.z);
		transform.localPosition = SetToPosition;
	}

	/// <summary>
	/// 本地位置隨之變動
	/// </summary>
	public static void SetLocalPositionY(this Transform transform, float y)
	{
		Vector3 SetToPosition = new Vector3(
			transform.localPosition.x,
			y,
			transform.localPosition.z);
		transform.localPosition = SetToPosition;
	}

	/// <summary>
	/// 本地位置隨之變動
	/// </summary>
	public static void SetLocalPositionZ(this Transform transform, float z)
	{
		Vector3 SetToPosition = new Vector3(
			transform.localPosition.x,
			transform.localPosition.y,
			z);
		transform.localPosition = SetToPosition;
	}

	/// <summary>
	/// 位置隨之變動
	/// </summary>
	public static void SetPositionX(this Transform transform, float x)
	{
		// World space: with a rotated or scaled parent, setting world X can change more than one
		// local component.
		Vector3 SetToPosition = new Vector3(
			x,
			transform.position.y,
			transform.position.z);
		transform.position = SetToPosition;
	}

	/// <summary>
	/// 位置隨之變動
	/// </summary>
	public static void SetPositionY(this Transform transform, float y)
	{
		Vector3 SetToPosition = new Vector3(
			transform.position.x,
			y,
			transform.position.z);
		transform.position = SetToPosition;
	}

	/// <summary>
	/// 位置隨之變動
	/// </summary>
	public static void SetPositionZ(this Transform transform, float z)
	{
		Vector3 SetToPosition = new Vector3(
			transform.position.x,
			transform.position.y,
			z);
		transform.position = SetToPosition;
	}

	/// <summary>
	/// 本地圖示角度隨之變動
	/// </summary>
	public static void SetLocalEulerAnglesX(this Transform transform, float x)
	{
		// The kept angles are read back from the stored rotation, so they come in Unity's 0 to 360
		// form and may differ from the values last assigned; for example, -30 reads back as 330.
		Vector3 SetToLocalEulerAngles = new Vector3(
			x,
			transform.localEulerAngles.y,
			transform.localEulerAngles.z);
		transform.localEulerAngles = SetToLocalEulerAngles;
	}

	/// <summary>
	/// 本地圖示角度隨之變動
	/// </summary>
	public static void SetLocalEulerAnglesY(this Transform transform, float y)
	{
		Vector3 SetToLocalEulerAngles = new Vector3(
			transform.localEulerAngles.x,
			y,
			transform.localEulerAngles.z);
		transform.localEulerAngles = SetToLocalEulerAngles;
	}

	/// <summary>
	/// 本地圖示角度隨之變動
	/// </summary>
	public static void SetLocalEulerAnglesZ(this Transform transform, float z)
	{
		Vector3 SetToLocalEulerAngles = new Vector3(
			transform.localEulerAngles.x,
			transform.localEulerAngles.y,
			z);
		transform.localEulerAngles = SetToLocalEulerAngles;
	}

	/// <summary>
	/// 圖示角度隨之變動
	/// </summary>
	public static void SetEulerAnglesX(this Transform transform, float x)
	{
		// Same as the local version but in world space, so the parents' rotations are taken into
		// account.
		Vector3 SetToEulerAngles = new Vector3(
			x,
			transform.eulerAngles.y,
			transform.eulerAngles.z);
		transform.eulerAngles = SetToEulerAngles;
	}

	/// <summary>
	/// 圖示角度隨之變動
	/// </summary>
	public static void SetEulerAnglesY(this Transform transform, float y)
	{
		Vector3 SetToEulerAngles = new Vector3(
			transform.eulerAngles.x,
			y,
			transform.eulerAngles.z);
		transform.eulerAngles = SetToEulerAngles;
	}

	/// <summary>
	/// 圖示角度隨之變動
	/// </summary>
	public static void SetEulerAnglesZ(this Transform transform, float z)
	{
		Vector3 SetToEulerAngles = new Vector3(
			transform.eulerAngles.x,
			transform.eulerAngles.y,
			z);
		transform.eulerAngles = SetToEulerAngles;
	}

	/// <summary>
	/// 縮放比例隨之變動
	/// </summary>
	public static void SetLocalScaleX(this Transform transform, float x)
	{
		// Scale is local only; the world scale also depends on the parents' scales.
		Vector3 SetToScale = new Vector3(
			x,
			transform.localScale.y,
			transform.localScale.z);
		transform.localScale = SetToScale;
	}

	/// <summary>
	/// 縮放比例隨之變動
	/// </summary>
	public static void SetLocalScaleY(this Transform transform, float y)
	{
		Vector3 SetToScale = new Vector3(
			transform.localScale.x,
			y,
			transform.localScale.z);
		transform.localScale = SetToScale;
	}

	/// <summary>
	/// 縮放比例隨之變動
	/// </summary>
	public static void SetLocalScaleZ(this Transform transform, float z)
	{
		Vector3 SetToScale = new Vector3(
			transform.localScale.x,
			transform.localScale.y,
			z);
		transform.localScale = SetToScale;
	}

	#endregion

	/// <summary>
	/// 物理(Velocity)
	/// </summary>
	public static void SetVelocityX(this Rigidbody rigidbody, float x)
	{
		// Replaces one axis: velocity (1, 2, 3) with x = 0 becomes (0, 2, 3), and the other axes
		// stay as physics left them.
		Vector3 SetToScale = new Vector3(
			x,
			rigidbody.velocity.y,
			rigidbody.velocity.z);
		rigidbody.velocity = SetToScale;
	}
	public static void SetVelocityY(this Rigidbody rigidbody, float y)
	{
		Vector3 SetToScale = new Vector3(
			rigidbody.velocity.x,
			y,
			rigidbody.velocity.z);
		rigidbody.velocity = SetToScale;
	}
	public static void SetVelocityZ(this Rigidbody rigidbody, float z)
	{
		Vector3 SetToScale = new Vector3(
			rigidbody.velocity.x,
			rigidbody.velocity.y,
			z);
		rigidbody.velocity = SetToScale;
	}
	public static void AddVelocityX(this Rigidbody rigidbody, float x)
	{
		// Adds to the current speed: velocity (1, 2, 3) after AddVelocityX(4) is (5, 2, 3), and a
		// negative value slows or reverses that axis.
		Vector3 SetToScale = new Vector3(
			rigidbody.velocity.x + x,
			rigidbody.velocity.y,
			rigidbody.velocity.z);
		rigidbody.velocity = SetToScale;
	}
	public static void AddVelocityY(this Rigidbody rigidbody, float y)
	{
		Vector3 SetToScale = new Vector3(
			rigidbody.velocity.x,
			rigidbody.velocity.y + y,
			rigidbody.velocity.z);
		rigidbody.velocity = SetToScale;
	}
	public static void AddVelocityZ(this Rigidbody rigidbody, float z)
	{
		Vector3 SetToScale = new Vector3(
			rigidbody.velocity.x,
			rigidbody.velocity.y,
			rigidbody.velocity.z + z);
		rigidbody.velocity = SetToScale;
	}


	#region UI
	public static void SetTextA(this Text text, float a)
	{
		// Color channels run from 0 to 1 and only alpha changes, so white text with a = 0.5
		// becomes half-transparent white.
		Color SetToColor = new Color(
			text.color.r,
			text.color.g,
			text.color.b,
			a);
		text.color = SetToColor;
	}

	public static void SetImageA(this Image image, float a)
	{
		// The same for an Image: a = 0 hides the graphic and keeps its RGB tint for a later fade
		// back in.
		Color SetToColor = new Color(
			image.color.r,
			image.color.g,
			image.color.b,
			a);
		image.color = SetToColor;
	}
	#endregion
	#region material(3DImg)
	public static void SetColorA(this Material matrial, float a)
	{
		// Writes the material's main color, so every renderer using this same Material object
		// shows the new alpha.
		Color SetToColor = new Color(
			matrial.color.r,
			matrial.color.g,
			matrial.color.b,
			a);
		matrial.color = SetToColor;
	}
	#endregion


}

/*
 * Grows or shrinks an array by one element by allocating a new array and reassigning the caller's
 * reference, so each call copies the whole array.
 */
using System;
using UnityEngine;

public static class ArrayHelper {
	
	/// <summary>
	/// The new() constraint supplies the default element, which is appended and returned.
	/// </summary>
	public static T AddArrayElement<T>( ref T[] array ) where T : new(){
		return AddArrayElement<T>(ref array, new T());
	}

	// Add Array Element Method
	public static T AddArrayElement<T>( ref T[] array, T elToAdd){
		if( array == null ){
			array = new T[1];
			array[0] = elToAdd;
			return elToAdd;
		}
		
		T[] array2 = new T[array.Length + 1];
		
		array.CopyTo(array2, 0);
		
		array2[array.Length] = elToAdd;
		
		array = array2;
		return elToAdd;
    }
	
	// Delete Array Element Method
	public static void DeleteArrayElement<T>( ref T[] array, int index ){
		// A null array throws on array.Length, while an out-of-range index only logs and leaves
		// the array unchanged. Example: [a, b, c] with index 1 copies a, then shifts c down,
		// giving [a, c].
		if( index >= array.Length || index < 0){
			Debug.LogWarning("invalid index in DeleteArrayElement: " + index);
			return;
		}
		
		T[] array2 = new T[array.Length - 1];
		
		for( int i = 0; i < index; i++){
			array2[i] = array[i];
		}
		
		for( int j = index+1; j < array.Length; j++){
			array2[j-1] = array[j];
		}
		
		array = array2;
	}
}

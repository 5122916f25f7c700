/*
 * Pairs a value of any type with a settable double weight, its Proportion.
 */
using UnityEngine;

public class ProportionValue<T> 
{
	public double Proportion {get; set;}
	public T Value {get; set;}
}

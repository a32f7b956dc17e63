/*
 * Declares an empty view type with no behaviour of its own.
 */
using UnityEngine;

public class LanguageUI : UIBase {

}

/*
 * Static helpers that Lua scripts call, through the LuaInterface types used here, to change Unity
 * GameObjects and the NGUI components on them. The GameObject is passed in as the first argument,
 * so the methods read well as plain function calls. Each method looks up the component it needs
 * with GetComponent and then reads or writes it. Some methods return early when the component is
 * missing; many others assume it exists. Atlas loading goes through the ResManager that XUtils
 * returns. Callback methods wrap a LuaFunction's Call as an NGUI delegate, and the matching Remove
 * methods also dispose of that LuaFunction.
 */
using UnityEngine;
using System.IO;
using Framework;
using LuaInterface;

namespace Extension
{
    public static class XObject
    {
        /// <summary>
        /// Transform.localPosition returns a copy of the Vector3, so the value is read, changed and
        /// written back as a whole. Changing the struct alone would not move the object.
        /// </summary>
        public static void SetLocalX(GameObject go, float x)
        {
            Vector3 v = go.transform.localPosition;
            v.x = x;

            go.transform.localPosition = v;
        }

        /// <summary>
        /// Follows the same read, change and write-back pattern as SetLocalX, so the x and z values
        /// stay as they were.
        /// </summary>
        public static void SetLocalY(GameObject go, float y)
        {
            Vector3 v = go.transform.localPosition;
            v.y = y;

            go.transform.localPosition = v;
        }

        public static void SetLocalPosition(GameObject go, Vector3 pos)
        {
            go.transform.localPosition = pos;
        }

        /// <summary>
        /// Copies only the target's local position. If the two objects have different parents, they
        /// can end up at different world positions.
        /// </summary>
        public static void SetLocalPosition(GameObject go, GameObject target)
        {
            go.transform.localPosition = target.transform.localPosition;
        }

        /// <summary>
        /// Declared as an extension method, so C# code can also call it as go.GetLocalPosition().
        /// </summary>
        public static Vector3 GetLocalPosition(this GameObject go)
        {
            return go.transform.localPosition;
        }

        public static Vector3 GetPosition(GameObject go)
        {
            return go.transform.position;
        }

        public static void SetPosition(GameObject go, Vector3 pos)
        {
            go.transform.position = pos;
        }

        /// <summary>
        /// Takes Euler angles in degrees and applies them relative to the parent; SetRotation does
        /// the same in world space.
        /// </summary>
        public static void SetLocalRotation(GameObject go, Vector3 eulerAngle)
        {
            go.transform.localEulerAngles = eulerAngle;
        }

        public static Vector3 GetLocalRotation(GameObject go)
        {
            return go.transform.localEulerAngles;
        }


        public static void SetRotation(GameObject go, Vector3 eulerAngle)
        {
            go.transform.eulerAngles = eulerAngle;
        }

        public static void SetScale(GameObject go, Vector3 scale)
        {
            go.transform.localScale = scale;
        }

        public static Vector3 GetScale(GameObject go)
        {
            return go.transform.localScale;
        }

        public static void SetActive(GameObject go, bool active)
        {
            if (go == null) return;

            go.SetActive(active);
        }

        /// <summary>
        /// Hides an object by pushing it far back on its local z axis instead of deactivating it,
        /// so its components keep running. IsVisible reads this back using a threshold of 10000.
        /// For example, SetVisible(false) sets z to 100000, and IsVisible then returns false
        /// because 100000 is not below 10000. SetVisible(true) puts z back to 0, which discards any
        /// earlier z value.
        /// </summary>
        public static void SetVisible(this GameObject go, bool visible)
        {
            Vector3 v = go.transform.localPosition;
            v.z = (visible ? 0 : 100000);
            go.transform.localPosition = v;
        }

        /// <summary>
        /// Reports only the z-offset hiding done by SetVisible. An object at z 0 that has been
        /// deactivated with SetActive still reports true.
        /// </summary>
        public static bool IsVisible(GameObject go)
        {
            return go.transform.localPosition.z < 10000;
        }

        /// <summary>
        /// Treats pos as a point in go's local space and returns it in world space, taking the
        /// parent's scale and rotation into account; WorldToLocal does the reverse.
        /// </summary>
        public static Vector3 LocalToWorld(GameObject go, Vector3 pos)
        {
            return go.transform.TransformPoint(pos);
        }
        
        public static Vector3 WorldToLocal(GameObject go, Vector3 pos)
        {
            return go.transform.InverseTransformPoint(pos);
        }

        /// <summary>
        /// Copies the target's local position, rotation and scale. The result matches the target's
        /// placement only when both objects share a parent.
        /// </summary>
        public static void SetToTransform(GameObject go, GameObject target)
        {
            Transform tr = go.transform;
            Transform tt = target.transform;

            tr.localPosition = tt.localPosition;
            tr.localEulerAngles = tt.localEulerAngles;
            tr.localScale = tt.localScale;
        }

        /// <summary>
        /// Transform.Find accepts a slash-separated path such as "a/b" below go. It returns null
        /// when nothing matches, and this method then returns null as well.
        /// </summary>
        public static GameObject Find(GameObject go, string subnode)
        {
            Transform trans = go.transform.Find(subnode);
            if (trans != null)
            {
                return trans.gameObject;
            }

            return null;
        }

        /// <summary>
        /// The index must be between 0 and ChildCount(go) - 1. GetChild does not return null for an
        /// index in that range.
        /// </summary>
        public static GameObject Find(GameObject go, int index)
        {
            Transform trans = go.transform.GetChild(index);
            if (trans != null)
            {
                return trans.gameObject;
            }

            return null;
        }

        /// <summary>
        /// Searches the children of go's parent, so go itself counts as one of its own peers and
        /// can be returned. A root object has no parent, so parent is null here.
        /// </summary>
        public static GameObject Peer(GameObject go, string subnode)
        {
            Transform trans = go.transform.parent.Find(subnode);
            if (trans != null)
            {
                return trans.gameObject;
            }

            return null;
        }

        public static int ChildCount(GameObject go)
        {
            return go.transform.childCount;
        }

        /// <summary>
        /// GetComponent&lt;MonoBehaviour&gt; returns whichever MonoBehaviour Unity finds first on
        /// the object. On an object with several scripts, use the overload that takes a script name
        /// to pick a specific one.
        /// </summary>
        public static void SetEnable(GameObject go, bool enable)
        {
            MonoBehaviour comp = go.GetComponent<MonoBehaviour>();
            if (comp != null) comp.enabled = enable;
        }

        public static void SetEnable(GameObject go, string scriptName, bool enable)
        {
            MonoBehaviour comp = go.GetComponent(scriptName) as MonoBehaviour;
            if (comp != null) comp.enabled = enable;
        }

        /// <summary>
        /// Toggles only the BoxCollider. Other components on the object are not touched.
        /// </summary>
        public static void SetButton(GameObject go, bool enable)
        {
            BoxCollider comp = go.GetComponent<BoxCollider>();
            if (comp != null) comp.enabled = enable;                        
        }

        /// <summary>
        /// AddComponent adds a new collider on every call, so calling this twice leaves two
        /// colliders on the object. RemoveBoxCollider removes only the first one it finds.
        /// </summary>
        public static void AddBoxCollider(GameObject go, Vector3 size)
        {
            BoxCollider comp = go.AddComponent<BoxCollider>();
            comp.size = size;
        }

        public static void RemoveBoxCollider(GameObject go)
        {
            BoxCollider comp = go.GetComponent<BoxCollider>();
            // Destroy waits until the end of the current frame, so the collider stays in place for
            // the rest of that frame.
            if (comp != null) GameObject.Destroy(comp);
        }

        public static void SetParent(GameObject go, GameObject parent)
        {
            // Setting the parent keeps the world position, so the local transform changes
            // under the new parent. NGUI rects cache their parent and anchors,
            // so ParentHasChanged makes the rect pick up the new hierarchy.
            go.transform.parent = parent.transform;

            UIRect rect = go.GetComponent<UIRect>();
            if (rect != null)
            {
                rect.ParentHasChanged();
            }
        }

        /// <summary>
        /// Position and scale are reset in local space, but rotation is set through eulerAngles,
        /// which zeroes the rotation in world space rather than relative to the parent.
        /// </summary>
        public static void ResetTransform(GameObject go)
        {
            go.transform.localPosition = Vector3.zero;
            go.transform.eulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Instantiate with a parent places the clone under the same parent as go. The explicit
        /// assignments after it set the clone's local position, rotation, scale and layer to the
        /// original's values.
        /// </summary>
        public static GameObject Copy(GameObject go)
        {
            GameObject new_go = GameObject.Instantiate(go, go.transform.parent);
            new_go.transform.localPosition = go.transform.localPosition;
            new_go.transform.localRotation = go.transform.localRotation;
            new_go.transform.localScale = go.transform.localScale;
            new_go.layer = go.layer;

            return new_go;
        }

        /// <summary>
        /// The local transform is reset after parenting because assigning a parent keeps the new
        /// object's world position. Without the reset, it would sit at an offset that depends on
        /// where the parent is. The new object takes the parent's layer so that the same camera
        /// culling applies to it.
        /// </summary>
        public static GameObject NewGameObject(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.layer = parent.layer;

            return go;
        }

        // 修改所有子节点的层
        public static void SetLayer(GameObject go, int layer)
        {
            // Every descendant ends up with the new layer. A child that has children of its own
            // goes through the recursive call, which sets that child's layer as its last step. A
            // leaf child is set directly.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                Transform tr = go.transform.GetChild(i);
                if (tr == null) continue;

                if (tr.childCount > 0)
                {
                    SetLayer(tr.gameObject, layer);
                }
                else
                {
                    tr.gameObject.layer = layer;
                }
            }

            go.layer = layer;
        }

        public static void SetSiblingIndex(GameObject go, int index)
        {
            go.transform.SetSiblingIndex(index);
        }
        
        /// <summary>
        /// The index argument is not read; the method returns the object's current position among
        /// its siblings.
        /// </summary>
        public static int GetSiblingIndex(GameObject go, int index)
        {
            return go.transform.GetSiblingIndex();
        }

        /// <summary>
        /// Assumes a UIWidget is present; SetHeight, SetSize, GetSize, SetDepth and GetDepth make
        /// the same assumption.
        /// </summary>
        public static void SetWidth(GameObject go, int width)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            widget.width = width;
        }
                
        public static void SetHeight(GameObject go, int height)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            widget.height = height;
        }

        public static void SetSize(GameObject go, int width, int height)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            widget.width = width;
            widget.height = height;
        }

        /// <summary>
        /// Makes the widget pixel-perfect, then scales it so its longer side equals SqLength while
        /// keeping the aspect ratio. For example, a 200x100 sprite with SqLength 50 gives length
        /// 200 and rate 4, so the size becomes 50x25. The int casts truncate, so 150x100 with
        /// SqLength 40 gives rate 3.75 and a size of 40x26.
        /// </summary>
        public static void SetSizeByRange(GameObject go, int SqLength)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            if (widget == null) return;

            widget.MakePixelPerfect();
            float length = widget.width > widget.height ? widget.width : widget.height;
            float rate = length / SqLength;
            widget.width = (int)(widget.width / rate);
            widget.height = (int)(widget.height / rate);
        }

        public static Vector2 GetSize(GameObject go)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            return widget.localSize;
        }

        public static void SetDepth(GameObject go, int depth)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            widget.depth = depth;
        }

        /// <summary>
        /// Adds variantDepth to every UIWidget in the subtree, go included, and keeps their depth
        /// order relative to each other. For example, depths 3 and 5 with variantDepth 10 become 13
        /// and 15. A negative value moves the whole subtree down.
        /// </summary>
        public static void UpdateChildrenDepth(GameObject go, int variantDepth)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.depth += variantDepth;
            }

            for (int i = 0; i < go.transform.childCount; i++)
            {
                UpdateChildrenDepth(go.transform.GetChild(i).gameObject, variantDepth);
            }
        }

        public static int GetDepth(GameObject go)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            return widget.depth;
        }

        public static void SetAlpha(GameObject go, float alpha)
        {
            // UIWidget derives from UIRect, so the widget is stored in a UIRect variable and its
            // alpha is set through that type.
            UIRect rect = go.GetComponent<UIWidget>();
            if (rect != null) rect.alpha = alpha;
        }

        public static void SetColor(GameObject go, Color color)
        { 
            UIWidget widget = go.GetComponent<UIWidget>();
            if (widget != null) widget.color = color;
        }

        /// <summary>
        /// Adds a leading '#' when it is missing, so "ff0000" becomes "#ff0000" before ColorUtility
        /// parses it. A null or empty string becomes "#", which does not parse. That case, like any
        /// other text that fails to parse, falls back to white instead of keeping the widget's old
        /// color.
        /// </summary>
        public static void SetColor(GameObject go, string color)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            color = (!string.IsNullOrEmpty(color) && color[0] == '#') ? color : '#' + color;
            Color cl;
            widget.color = (ColorUtility.TryParseHtmlString(color, out cl)) ? cl : Color.white;
        }

        public static void SetOutlineColor(GameObject go, Color color)
        {
            UILabel label = go.GetComponent<UILabel>();
            label.effectColor = color;
        }
        /// <summary>
        /// Converts the string to a Color with XUtils.GetColorByString, then hands the result to
        /// the Color overload.
        /// </summary>
        public static void SetOutlineColor(GameObject go, string colorString)
        {
            Color color = XUtils.GetColorByString(colorString);
            SetOutlineColor(go, color);
        }

        public static void SetWidget(GameObject go, bool enable)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            if (widget != null) widget.enabled = enable;
        }

        /// <summary>
        /// Always calls MakePixelPerfect, which resizes the widget to the new sprite's native size.
        /// Use the overload that takes isPerfect to keep the current size.
        /// </summary>
        public static void SetSprite(GameObject go, string spriteName)
        { 
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.spriteName = spriteName;
            sprite.MakePixelPerfect();
        }


        public static void SetSprite(GameObject go, string spriteName, bool isPerfect)
        { 
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.spriteName = spriteName;
            if(isPerfect)
                sprite.MakePixelPerfect();
        }

        /// <summary>
        /// Changes the atlas only when the sprite's current atlas has a different name. The loaded
        /// asset may be an atlas object itself or a GameObject carrying a UIAtlas component, so
        /// both forms are tried. If neither yields an atlas, the old atlas stays, and spriteName is
        /// still applied against it.
        /// </summary>
        public static void SetSprite(GameObject go, string atlasName, string spriteName, bool isPerfect = false)
        { 
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite == null)
                return;
            if (sprite.atlas.name != atlasName)
            {
                ResManager resMgr = XUtils.GetResManager();
                Object obj = resMgr.LoadObject<Object>(atlasName);
                INGUIAtlas atlas  = obj as INGUIAtlas;
                if (atlas == null)
                {
                    GameObject goTemp = obj as GameObject;
                    if (goTemp != null)
                    {
                        atlas = goTemp.GetComponent<UIAtlas>();
                    }
                }
                if (atlas != null)
                {
                    sprite.atlas = atlas;
                }
            }
            sprite.spriteName = spriteName;
            if (isPerfect)
                sprite.MakePixelPerfect();
        }

        /// <summary>
        /// Checks the current atlas before changing anything. When the atlas has no sprite with
        /// that name, the method returns false and leaves the sprite as it was, unlike SetSprite,
        /// which assigns any name.
        /// </summary>
        public static bool TrySetSprite(GameObject go, string spriteName)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            UISpriteData spriteData = sprite.atlas.GetSprite(spriteName);
            if (spriteData != null)
            {
                sprite.spriteName = spriteName;
                sprite.MakePixelPerfect();
                return true;
            }
            return false;
        }

        public static bool TrySetSprite(GameObject go, string spriteName, bool isPerfect)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            UISpriteData spriteData = sprite.atlas.GetSprite(spriteName);
            if (spriteData != null)
            {
                sprite.spriteName = spriteName;
                if (isPerfect)
                    sprite.MakePixelPerfect();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same load-and-unwrap steps as the atlas branch of SetSprite, but leaves the
        /// sprite name unchanged. The name must also exist in the new atlas for the sprite to show
        /// the expected image.
        /// </summary>
        public static void SetSpriteAtlas(GameObject go, string atlasName)
        {
            UISprite sprite = go.GetComponent<UISprite>();

            if (sprite.atlas.name == atlasName) return;

            ResManager mgr = XUtils.GetResManager();
            Object obj = mgr.LoadObject<Object>(atlasName);
            INGUIAtlas atlas = obj as INGUIAtlas;
            if (atlas == null)
            {
                GameObject goTemp = obj as GameObject;
                if (goTemp != null)
                {
                    atlas = goTemp.GetComponent<UIAtlas>();
                }
            }
            if (atlas != null)
            {
                sprite.atlas = atlas;
            }
        }

        /// <summary>
        /// The int is cast straight to UIBasicSprite.Flip, so Lua must pass that enum's underlying
        /// values. An out-of-range number is stored without any check, because C# enum casts allow
        /// it.
        /// </summary>
        public static void SetSpriteFlip(GameObject go, int flip)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.flip = (UIBasicSprite.Flip)flip;
        }

        public static void SetSpriteSize(GameObject go, int w, int h)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.width = w;
            sprite.height = h;
        }

        public static void SetSpriteColor(GameObject go, Color color)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.color = color;
        }

        /// <summary>
        /// Starts with an empty array, so callers get a zero-length result rather than null when
        /// the asset fails to load or is not an atlas. The names come back in the order of the
        /// atlas's spriteList.
        /// </summary>
        public static string[] GetAtlasSpriteDataList(string atlasName)
        {
            string[] spriteList = new string[0];
            ResManager mgr = XUtils.GetResManager();
            Object obj = mgr.LoadObject<Object>(atlasName);

            if (obj == null) 
            {
                return spriteList;
            }

            INGUIAtlas atlas = obj as INGUIAtlas;
            if (atlas == null)
            {
                GameObject goTemp = obj as GameObject;
                if (goTemp != null)
                {
                    atlas = goTemp.GetComponent<UIAtlas>();
                }
            }
            if (atlas != null)
            {
                spriteList = new string[atlas.spriteList.Count];
                for (int i = 0; i < atlas.spriteList.Count; i++)
                {
                    spriteList[i] = atlas.spriteList[i].name;
                }
            }

            return spriteList;
        }

        public static void SetSpriteFill(GameObject go, float fill)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null)
                sprite.fillAmount = fill;
        }

        /// <summary>
        /// Reads an image file from disk each time it is called and creates a new Texture2D for it.
        /// The 10x10 size is only a starting size, because LoadImage resizes the texture to the
        /// image's dimensions. If the file does not exist, the UITexture keeps its current texture.
        /// The widget's size is not changed; MakeUITexturePixelPerfect does that.
        /// </summary>
        public static void LoadTexture(GameObject go, string path)
        {
            UITexture utex = go.GetComponent<UITexture>();

            if (File.Exists(path))
            {
                byte[] bytes = File.ReadAllBytes(path);
                if (bytes != null)
                {
                    Texture2D tex = new Texture2D(10, 10);

                    ImageConversion.LoadImage(tex, bytes);

                    utex.mainTexture = tex;
                }
            }
        }

        public static void MakeUITexturePixelPerfect(GameObject go)
        {
            UITexture utex = go.GetComponent<UITexture>();
            utex.MakePixelPerfect();
        }

        public static void SetLabel(GameObject go, string text)
        {
            UILabel label = go.GetComponent<UILabel>();
            label.text = text;
        }

        public static string GetLabel(GameObject go)
        {
            UILabel label = go.GetComponent<UILabel>();
            return label.text;
        }
        /// <summary>
        /// Shortens text that does not fit the label's height and ends it with "...". Wrap returns
        /// false when only part of the text fits and puts the part that fits into final. The last
        /// visible character is then swapped for the ellipsis, so "Hello world" fitting as "Hello
        /// wo" becomes "Hello w...". When everything fits, or nothing fits at all, the label shows
        /// the full text.
        /// </summary>
        public static void SetClampLabel(GameObject go, string text)
        {
            UILabel label = go.GetComponent<UILabel>();
            if (label != null)
            {
                label.text = text;
                string final = string.Empty;

                bool isComplete = label.Wrap(text, out final, label.height);
                if (!isComplete && !string.IsNullOrEmpty(final))
                {
                    final = final.Substring(0, final.Length - 1);
                    final += "...";               
                }
                else
                {
                    final = text;
                }

                label.text = final;
            }
        }
        public static void SetLabelEffectColor(GameObject go, Color color)
        {
            UILabel label = go.GetComponent<UILabel>();
            label.effectColor = color;
        }

        /// <summary>
        /// Uses the UILabel when there is one and otherwise falls back to a UISprite, so the same
        /// call works on both kinds of widget.
        /// </summary>
        public static void SetGradientColor(GameObject go, Color top, Color bottom)
        {
            UILabel label = go.GetComponent<UILabel>();
            if (label == null)
            {
                UISprite spr = go.GetComponent<UISprite>();
                spr.gradientTop = top;
                spr.gradientBottom = bottom;
                return;
            }
            label.gradientTop = top;
            label.gradientBottom = bottom;
        }

        public static void SetGradientColor(GameObject go, string topString, string bottomString)
        {
            Color top = XUtils.GetColorByString(topString);
            Color bottom = XUtils.GetColorByString(bottomString);
            SetGradientColor(go, top, bottom);
        }

        public static void SetLabelEffect(GameObject go, Color top, Color bottom, Color effect)
        {
            UILabel label = go.GetComponent<UILabel>();
            label.gradientTop = top;
            label.gradientBottom = bottom;
            label.effectColor = effect;
        }

        public static void SetLabelColor(GameObject go, Color color, Color effect)
        {
            UILabel label = go.GetComponent<UILabel>();
            label.color = color;
            label.effectColor = effect;
        }

        /// <summary>
        /// fontType is cast to UnityEngine.FontStyle, so its values follow that enum.
        /// SetLabelOverFlowMethod and SetLabelAlignment cast to NGUI's own enums in the same way.
        /// </summary>
        public static void SetFontType(GameObject go, int fontType)
        {
            UILabel label = go.GetComponent<UILabel>();
            label.fontStyle = (FontStyle)fontType;
        }

        public static void SetFontSize(GameObject go, int size)
        {
            UILabel label = go.GetComponent<UILabel>();
            label.fontSize = size;
        }

        /// <summary>
        /// printedSize is the size of the text as NGUI last laid it out, which can be smaller than
        /// the widget's own size.
        /// </summary>
        public static Vector2 GetLabelPrintSize(GameObject go)
        {
            UILabel label = go.GetComponent<UILabel>();
            return label.printedSize;
        }

        public static void SetLabelOverFlowMethod(GameObject go, int overflow)
        {
            UILabel label = go.GetComponent<UILabel>();
            label.overflowMethod = (UILabel.Overflow)overflow;
        }

        public static void SetLabelAlignment(GameObject go, int alignment)
        {
            UILabel label = go.GetComponent<UILabel>();
            label.alignment = (NGUIText.Alignment)alignment;
        }

        public static void SetInput(GameObject go, string text)
        {
            UIInput input = go.GetComponent<UIInput>();
            input.value = text;
        }

        public static string GetInput(GameObject go)
        {
            UIInput input = go.GetComponent<UIInput>();
            return input.value;
        }

        public static void SetInputDefault(GameObject go, string text)
        {
            UIInput input = go.GetComponent<UIInput>();
            input.defaultText = text;
        }

        public static string GetInputDefault(GameObject go)
        {
            UIInput input = go.GetComponent<UIInput>();
            if (input != null)
                return input.defaultText;
            return string.Empty;
        }

        /// <summary>
        /// Changes the type only when it differs from the current one. UpdateLabel then redraws the
        /// shown text under the new input type.
        /// </summary>
        public static void SetInputType(GameObject go, int inputType)
        {
            UIInput input = go.GetComponent<UIInput>();
            if (input != null && ((int)input.inputType) != inputType) 
            {
                input.inputType = (UIInput.InputType)inputType;
                input.UpdateLabel();
            }
        }

        /// <summary>
        /// Each call adds another callback that wraps func.Call. To detach it, pass the same
        /// LuaFunction to RemoveInputSubmit.
        /// </summary>
        public static void AddInputSubmit(GameObject go, LuaFunction func)
        {
            UIInput input = go.GetComponent<UIInput>();
            EventDelegate.Add(input.onSubmit, func.Call);
        }

        /// <summary>
        /// After removing the callback, disposes func, so the LuaFunction cannot be used again from
        /// C# once this returns. The same applies to RemoveInputChange and RemoveProgressChange.
        /// </summary>
        public static void RemoveInputSubmit(GameObject go, LuaFunction func)
        {
            UIInput input = go.GetComponent<UIInput>();
            EventDelegate.Remove(input.onSubmit, func.Call);
            func.Dispose();
        }

        public static void AddInputChange(GameObject go, LuaFunction func)
        {
            UIInput input = go.GetComponent<UIInput>();
            EventDelegate.Add(input.onChange, func.Call);
        }

        public static void RemoveInputChange(GameObject go, LuaFunction func)
        {
            UIInput input = go.GetComponent<UIInput>();
            EventDelegate.Remove(input.onChange, func.Call);
            func.Dispose();
        }

        public static void SetInputCharacterLimit(GameObject go, int characterLimit)
        {
            UIInput input = go.GetComponent<UIInput>();
            input.characterLimit = characterLimit;
        }

        public static void SetInputValidation(GameObject go, int validation)
        {
            UIInput input = go.GetComponent<UIInput>();
            input.validation = (UIInput.Validation)validation;
        }

        /// <summary>
        /// UIEventListener.Get reuses the object's listener or adds one. The += adds to any earlier
        /// handlers, so calling this twice makes the Lua function run twice per event. The same
        /// applies to AddDragOut, AddDrag, AddPress and AddOnSelect.
        /// </summary>
        public static void AddDragOver(GameObject go, LuaFunction func)
        {
            UIEventListener listener = UIEventListener.Get(go);
            listener.onDragOver += func.Call<GameObject>;
        }

        public static void AddDragOut(GameObject go, LuaFunction func)
        {
            UIEventListener listener = UIEventListener.Get(go);
            listener.onDragOut += func.Call<GameObject>;
        }

        public static void AddDrag(GameObject go, LuaFunction func)
        {
            UIEventListener listener = UIEventListener.Get(go);
            listener.onDrag += func.Call<GameObject, Vector2>;
        }

        public static void AddPress(GameObject go, LuaFunction func)
        {
            UIEventListener listener = UIEventListener.Get(go);
            listener.onPress += func.Call<GameObject, bool>;
        }

        public static void AddOnSelect(GameObject go, LuaFunction func)
        {
            UIEventListener listener = UIEventListener.Get(go);
            listener.onSelect += func.Call<GameObject, bool>;
        }

        /// <summary>
        /// Sets onPress to null, which removes every press handler on the object, not only those
        /// that AddPress added.
        /// </summary>
        public static void ClearPress(GameObject go)
        {
            UIEventListener listener = UIEventListener.Get(go);
            listener.onPress = null;
        }

        public static void SetProgressValue(GameObject go, float value)
        {
            UIProgressBar progress = go.GetComponent<UIProgressBar>();
            progress.value = value;
        }

        public static float GetProgressValue(GameObject go)
        {
            UIProgressBar progress = go.GetComponent<UIProgressBar>();
            return progress.value;
        }

        public static void AddProgressChange(GameObject go, LuaFunction func)
        {
            UIProgressBar progress = go.GetComponent<UIProgressBar>();
            EventDelegate.Add(progress.onChange, func.Call);
        }

        public static void RemoveProgressChange(GameObject go, LuaFunction func)
        {
            UIProgressBar progress = go.GetComponent<UIProgressBar>();
            EventDelegate.Remove(progress.onChange, func.Call);
            func.Dispose();
        }

        /// <summary>
        /// Sets the number of discrete positions the slider can take.
        /// </summary>
        public static void SetUISliderSteps(GameObject go, int steps)
        {
            UISlider slider = go.GetComponent<UISlider>();
            slider.numberOfSteps = steps;
        }

        /// <summary>
        /// Reposition lays the grid's children out again, so call it after adding, removing or
        /// resizing grid items.
        /// </summary>
        public static void UpdateLayout(GameObject go)
        {
            UIGrid grid = go.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }

        public static void SetGridCellWidth(GameObject go, float cellWidth)
        {
            UIGrid grid = go.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.cellWidth = cellWidth;
            }
        }

        public static void SetGridCellHeight(GameObject go, float cellHeight)
        {
            UIGrid grid = go.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.cellHeight = cellHeight;
            }
        }

        /// <summary>
        /// Assigns rather than adds, so this replaces any earlier item callback. The Lua function
        /// receives the item GameObject and two ints from UIWrapContent.
        /// </summary>
        public static void AddUIWrapUpdateItemEvent(GameObject go, LuaFunction func)
        {
            UIWrapContent wrap = go.GetComponent<UIWrapContent>();
            if (wrap != null)
            {
                wrap.onInitializeItem = func.Call<GameObject, int, int>;
            }
        }

        /// <summary>
        /// minIndex and maxIndex bound the data indices that UIWrapContent assigns to its recycled
        /// items.
        /// </summary>
        public static void SetUIWrapRangeLimit(GameObject go, int minIndex, int maxIndex)
        {
            UIWrapContent wrap = go.GetComponent<UIWrapContent>();
            if (wrap != null)
            {
                wrap.minIndex = minIndex;
                wrap.maxIndex = maxIndex;
            }
        }

        public static void SetUIWrapEnable(GameObject go, bool isEnable)
        {
            UIWrapContent wrap = go.GetComponent<UIWrapContent>();
            if (wrap != null)
            {
                wrap.enabled = isEnable;
            }
        }

        /// <summary>
        /// Re-lays the wrap's children with SortAlphabetically, then resets the parent
        /// UIScrollView. Momentum is set to zero first, so that leftover drag speed is dropped
        /// before the view is reset.
        /// </summary>
        public static void ResetUIWrapPosition(GameObject go)
        {
            UIWrapContent wrap = go.GetComponent<UIWrapContent>();
            if (wrap != null)
            {
                wrap.SortAlphabetically();
                UIScrollView scrollview = go.GetComponentInParent<UIScrollView>();
                if (scrollview != null)
                {
                    scrollview.currentMomentum = Vector3.zero;
                    scrollview.ResetPosition();
                }
            }
        }

        /// <summary>
        /// Uses a fixed spring strength of 10; the overload that takes a strength lets the caller
        /// set it.
        /// </summary>
        public static void PlayScroll(GameObject go, Vector3 pos)
        {
            SpringPanel.Begin(go, pos, 10);
        }

        public static void PlayScroll(GameObject go, Vector3 pos, float strength)
        {
            SpringPanel.Begin(go, pos, strength);
        }

        public static void ResetScroll(GameObject go)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                scrollview.ResetPosition();
            }
        }

        /// <summary>
        /// Swaps the content pivot to Top only for the ResetPosition call, then restores it. Later
        /// resets done by NGUI itself keep using the pivot set in the inspector.
        /// ResetScrollToBottom and ResetScrollToPivot use the same swap.
        /// </summary>
        public static void ResetScrollToTop(GameObject go)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                UIWidget.Pivot contentPivot = scrollview.contentPivot;
                scrollview.contentPivot = UIWidget.Pivot.Top;
                scrollview.ResetPosition();
                scrollview.contentPivot = contentPivot;
            }
        }

        public static void ResetScrollToBottom(GameObject go)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                UIWidget.Pivot contentPivot = scrollview.contentPivot;
                scrollview.contentPivot = UIWidget.Pivot.Bottom;
                scrollview.ResetPosition();
                scrollview.contentPivot = contentPivot;
            }
        }

        /// <summary>
        /// pivotEnum is cast to UIWidget.Pivot, so Lua must pass that enum's underlying values.
        /// </summary>
        public static void ResetScrollToPivot(GameObject go, int pivotEnum)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                UIWidget.Pivot contentPivot = scrollview.contentPivot;
                scrollview.contentPivot = (UIWidget.Pivot)pivotEnum;
                scrollview.ResetPosition();
                scrollview.contentPivot = contentPivot;
            }
        }

        /// <summary>
        /// Returns false when there is no UIScrollView, the same as a view whose content fits
        /// vertically.
        /// </summary>
        public static bool ShouldMoveScrollVertically(GameObject go)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                return scrollview.shouldMoveVertically;
            }

            return false;
        }

        /// <summary>
        /// Uses the panel's constrain offset for the bottom of the content bounds. A y value of 1
        /// or less counts as reaching the bottom, which allows a small rounding error. Without a
        /// UIScrollView it returns false.
        /// </summary>
        public static bool IsScrollViewBottomBound(GameObject go)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                Vector3 constraintOffset = scrollview.panel.CalculateConstrainOffset(scrollview.bounds.min, scrollview.bounds.min);
                if (constraintOffset.y <= 1f)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each of these scroll-view event setters assigns rather than adds, so only the latest Lua
        /// function is called.
        /// </summary>
        public static void AddDragStartedEvent(GameObject go, LuaFunction func)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                scrollview.onDragStarted = func.Call;
            }
        }

        /// <summary>
        /// Writes the same onDragFinished slot that AddDragOverTopEvent uses, so whichever of the
        /// two runs last replaces the other.
        /// </summary>
        public static void AddDragFinishedEvent(GameObject go, LuaFunction func)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                scrollview.onDragFinished = func.Call;
            }
        }

        public static void AddDragMoveEvent(GameObject go, LuaFunction func)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                scrollview.onMomentumMove = func.Call;
            }
        }

        public static void AddStoppedMovingEvent(GameObject go, LuaFunction func)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                scrollview.onStoppedMoving = func.Call;
            }
        }

        /// <summary>
        /// Clears every onStoppedMoving handler, including ones not set by AddStoppedMovingEvent.
        /// </summary>
        public static void RemoveStoppedMovingEvent(GameObject go)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                scrollview.onStoppedMoving = null;
            }
        }

        public static void SetScroll(GameObject go, bool enable)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                scrollview.enabled = enable;
            }
        }

        public static void UpdateScrollbars(GameObject go)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                scrollview.UpdateScrollbars();
            }
        }

        /// <summary>
        /// When enabled, NGUI ignores drags while the content fits inside the panel.
        /// </summary>
        public static void SetDisableDragIfFits(GameObject go, bool enable)
        {
            UIScrollView scrollview = go.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                scrollview.disableDragIfFits = enable;
            }
        }

        /// <summary>
        /// Needs both a UIScrollView and a UIPanel on the same object; otherwise nothing is
        /// attached. When a drag ends, the offset the panel would need to bring the content back is
        /// measured. If its y part exceeds overHeight, the Lua function runs. With the default of
        /// 200, an offset of 250 calls func and an offset of 150 does not. This replaces any
        /// earlier onDragFinished handler.
        /// </summary>
        public static void AddDragOverTopEvent(GameObject go, LuaFunction func, int overHeight = 200)
        {
            UIScrollView scroll = go.GetComponent<UIScrollView>();
            UIPanel panel = go.GetComponent<UIPanel>();
            if (scroll != null && panel != null)
            {
                scroll.onDragFinished = delegate
                {
                    Vector3 constraintOffset = panel.CalculateConstrainOffset(scroll.bounds.min, scroll.bounds.max);
                    if (constraintOffset.y > overHeight && func != null)
                    {
                        func.Call();
                    }
                };
            }
        }

        /// <summary>
        /// clipOffset shifts the clipped area without moving the panel's transform.
        /// </summary>
        public static void SetPanelOffset(GameObject go, Vector2 offset)
        {
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.clipOffset = offset;
            }            
        }

        /// <summary>
        /// Vector4 holds the clip region's center x, center y, width and height.
        /// </summary>
        public static void SetPanelClip(GameObject go, Vector4 clip)
        {
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.baseClipRegion = clip;
            }            
        }

        /// <summary>
        /// Returns Vector2.zero when there is no UIPanel, which is also what a panel with a
        /// zero-sized view would return.
        /// </summary>
        public static Vector2 GetPanelClipSize(GameObject go)
        {
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel != null)
            {
                return panel.GetViewSize();
            }

            return Vector2.zero;
        }

        /// <summary>
        /// Returns 0 when there is no UIPanel, so callers cannot tell a missing panel from a panel
        /// at depth 0.
        /// </summary>
        public static int GetPanelDepth(GameObject go)
        {
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel != null)
            {
                return panel.depth;
            }

            return 0;
        }

        /// <summary>
        /// Sets the panel's depth. Panel depth orders whole panels against each other, while widget
        /// depth orders widgets within one panel.
        /// </summary>
        public static void SetPanelDeath(GameObject go, int depth)
        {
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.depth = depth;
            }
        }
    }
}

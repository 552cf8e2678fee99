using System;
using UnityEngine;

/// <summary>
/// сначала нам нужно определить класс Cursor
/// </summary>
public class Cursor : Sprite
{
    /// <summary>
    /// перечисление всех доступных курсоров
    /// </summary>
    public enum Type
    {
        Default,        //0
        Zoom,           //1
        Hand,           //2
        HandAnimated,   //3
        MoveLeft,       //4
        MoveRight,      //5
        MoveDown,       //6
        MoveUp,         //7
        MoveLeftUp,     //8
        MoveRightUp,    //9
        MoveLeftDown,   //10
        MoveRightDown,  //11
        PunishIn,       //12
        PunishOut,      //13
        Slingshot,      //14
        Link,           //15
        Apply,          //16
        None            //17
    }

    /// <summary>
    /// является ли курсор навигационным
    /// </summary>
    /// <param name="cursor"></param>
    /// <returns></returns>
    public static bool IsNavigationCursor( Cursor.Type cursor )
    {
        // Only the eight move directions count; Default, Hand and the others return false.
        return ( cursor == Cursor.Type.MoveLeft )||
                ( cursor == Cursor.Type.MoveDown )||
                ( cursor == Cursor.Type.MoveUp )||
                ( cursor == Cursor.Type.MoveLeftUp )||
                ( cursor == Cursor.Type.MoveRightUp )||
                ( cursor == Cursor.Type.MoveRight )||
                ( cursor == Cursor.Type.MoveLeftDown )||
                ( cursor == Cursor.Type.MoveRightDown );
    }

    public override void Start()
    {
        //поскольку мы создали наш спрайт в 2D плоскости
        //а по умолчанию вместе с игровым объектом создается Mesh Collider
        //нам его нужно удалить иначе столкновения будут определяться курсором
        //а он нам не нужен
        base.Start();

        // Without this collider the cursor sprite would catch raycasts meant for objects under it.
        MeshCollider collider = GetComponent<MeshCollider>( );
        Destroy( collider );
    }

    void OnDrawGizmos()
    {
    }
}

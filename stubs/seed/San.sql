-- Start data of the San database stand-in (stubs/san/crear_bd_san.sh): two products, the store
-- (1) and warehouse (2) stock, and one sale of the month @MES@ with two lines. Code 9999 is not
-- a TELTELIN product.
INSERT INTO Mnlus (Codigo, Descripcion, Precio) VALUES (1001, 'Producto Uno', 15), (1002, 'Producto Dos', 25), (9999, 'Sin TELTELIN', 5);
INSERT INTO Inve1 VALUES (1001, 7), (1002, 4), (9999, 1);
INSERT INTO Inve2 VALUES (1001, 3);
INSERT INTO V@MES@ VALUES (1, 1, '@FECHA@ 10:30:00', 5001, 1);
INSERT INTO DV@MES@ (Tienda, VentaNo, Codigo, Cantidad, Precio, Descuento, Costo) VALUES (1, 1, 1001, 2, 15, 0, 10), (1, 1, 1002, 1, 25, 0, 20);

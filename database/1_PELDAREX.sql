-- Base de datos comun: parametros del sistema, empresas y usuarios.
CREATE DATABASE PELDAREX
GO
USE PELDAREX
GO
CREATE TABLE Parametros (
    version varchar(20),
    smtp_servidor varchar(100),
    smtp_puerto int,
    smtp_usuario varchar(100),
    smtp_clave varbinary(256)
);
-- ClsParametro.Grabar actualiza la fila existente.
INSERT INTO Parametros (version) VALUES ('1.0');
CREATE TABLE Empresas (
    rut int NOT NULL,
    dv varchar(1),
    empresa varchar(100),
    direccion varchar(100),
    region int,
    ciudad varchar(50),
    comuna int,
    fono varchar(30),
    fax varchar(30),
    email varchar(100),
    codigo_postal varchar(20),
    codigo_actividad int,
    nombre_rep varchar(100),
    rut_rep int,
    dv_rep varchar(1),
    giro varchar(100),
    fecha_resol varchar(20),
    numero_resol int,
    observaciones varchar(200)
);
CREATE TABLE Usuarios (
    login varchar(30) NOT NULL PRIMARY KEY,
    perfilPostventa int NOT NULL DEFAULT 0
);
GO
